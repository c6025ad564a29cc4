namespace TormeTo.UI
{
    using System.Windows.Controls;

    using TormeTo.ViewModels;

    /// <summary>
    /// Interaction logic for AppsPage.xaml
    /// </summary>
    public partial class AppsPage : UserControl
    {
        public AppsPage()
        {
            InitializeComponent();

            // The page scrolls the list back to the top when it shows a tab.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is ISdAppsPageViewModel page)
                    page.ScrollToHome = Scroller.ScrollToHome;
            };
        }

        /// <summary>
        /// Whenever the list stands at its end after a change (a scroll, its content or its size,
        /// so also when the loaded cards fit without scrolling), the next page of apps is loaded,
        /// unless a page is loading.
        /// </summary>
        private void Scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (Scroller.VerticalOffset >= Scroller.ScrollableHeight
                && DataContext is ISdAppsPageViewModel page && !page.ScrollFreeze)
                page.Scroll();
        }
    }
}
