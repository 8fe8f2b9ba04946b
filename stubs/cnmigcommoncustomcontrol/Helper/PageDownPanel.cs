// Stand-in for the host's page control: previous and next buttons around "page / count".
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.Helper
{
    /// <summary>
    /// Pages through a numbered list, from 1 to PageCount.
    /// </summary>
    public class PageDownPanel : StackPanel
    {
        /// <summary>
        /// The page shown, from 1.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            "CurrentPage", typeof(int), typeof(PageDownPanel),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PageDownPanel)d).ShowPage()));

        /// <summary>
        /// The number of pages.
        /// </summary>
        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register(
            "PageCount", typeof(int), typeof(PageDownPanel), new PropertyMetadata(1, (d, e) => ((PageDownPanel)d).ShowPage()));

        /// <summary>
        /// Shows "page / count".
        /// </summary>
        private readonly TextBlock text = new TextBlock { Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };

        /// <summary>
        /// Creates the panel.
        /// </summary>
        public PageDownPanel()
        {
            this.Orientation = Orientation.Horizontal;
            this.HorizontalAlignment = HorizontalAlignment.Center;
            Button previous = new Button { Content = "<", MinWidth = 24 };
            previous.Click += (sender, e) => this.CurrentPage = System.Math.Max(1, this.CurrentPage - 1);
            Button next = new Button { Content = ">", MinWidth = 24 };
            next.Click += (sender, e) => this.CurrentPage = System.Math.Min(this.PageCount, this.CurrentPage + 1);
            this.Children.Add(previous);
            this.Children.Add(this.text);
            this.Children.Add(next);
            this.ShowPage();
        }

        /// <summary>
        /// The page shown, from 1.
        /// </summary>
        public int CurrentPage
        {
            get { return (int)this.GetValue(CurrentPageProperty); }
            set { this.SetValue(CurrentPageProperty, value); }
        }

        /// <summary>
        /// The number of pages.
        /// </summary>
        public int PageCount
        {
            get { return (int)this.GetValue(PageCountProperty); }
            set { this.SetValue(PageCountProperty, value); }
        }

        /// <summary>
        /// Writes "page / count".
        /// </summary>
        private void ShowPage()
        {
            this.text.Text = this.CurrentPage + " / " + this.PageCount;
        }
    }
}
