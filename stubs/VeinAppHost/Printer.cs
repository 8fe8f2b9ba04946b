// Stand-in for the host program's print dialog: prints image files, one a page. The host's
// layout and printer settings are not rebuilt.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// Prints image files.
    /// </summary>
    public static class Printer
    {
        /// <summary>
        /// Shows the print dialog and prints each file on its own page.
        /// </summary>
        public static void PrintFiles(IList<string> files)
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            Size page = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            foreach (string file in files)
            {
                Image image = new Image { Source = new BitmapImage(new Uri(file)) };
                image.Measure(page);
                image.Arrange(new Rect(page));
                dialog.PrintVisual(image, file);
            }
        }
    }
}
