namespace TormeTo.UI
{
    using System.Windows;
    using System.Windows.Controls;

    using PrivaDor.ViewModels;

    /// <summary>
    /// Interaction logic for LoginPage.xaml
    /// </summary>
    public partial class LoginPage : UserControl
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox offers its password to no binding, so it is handed to the login page here.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is LoginPageViewModel loginPage)
                loginPage.Password = ((PasswordBox)sender).Password;
        }
    }
}
