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
        /// Scrolling down to the end of the list loads the next page of apps, unless a page is
        /// loading.
        /// </summary>
        private void Scroller_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && Scroller.VerticalOffset >= Scroller.ScrollableHeight
                && DataContext is ISdAppsPageViewModel page && !page.ScrollFreeze)
                page.Scroll();
        }
    }
}
