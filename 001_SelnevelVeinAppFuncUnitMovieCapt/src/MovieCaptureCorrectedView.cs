using System;
using System.IO;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonInput;
using Selnevel.VeinApp.Helper.ImageCorrection;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// Shows a corrected frame, or the synthesized image.
    /// </summary>
    public class MovieCaptureCorrectedView : CommonMagnifiedView
    {
        /// <summary>
        /// Shows the corrected version of a frame.
        /// </summary>
        public void SetImage(Stream frame)
        {
            this.Source = FrameCorrectionEngine.Correct(CommonUtility.CreateBitmapImage(frame, System.Windows.Size.Empty));
        }
    }

    /// <summary>
    /// Shows where a frame and its corrected version differ.
    /// </summary>
    public class MovieCaptureDifferenceView : CommonMagnifiedView
    {
        /// <summary>
        /// Shows the difference of a frame; throws when the frame has no corrected version.
        /// </summary>
        public void SetImage(MovieCaptureImage image)
        {
            BitmapSource frame = image.LoadFrame();
            BitmapSource corrected = frame == null ? null : FrameCorrectionEngine.Correct(frame);
            if (corrected == null)
            {
                throw new InvalidOperationException("The frame has no corrected image.");
            }
            this.Source = FrameCorrectionEngine.Difference(frame, corrected);
        }
    }
}
