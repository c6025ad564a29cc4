namespace LanroVio.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using LanroVio.ViewModels;
    using PrivaDor.ViewModels;

    /// <summary>
    /// Interaction logic for AppEditor.xaml
    /// </summary>
    public partial class AppEditor : Window, IAppEditor
    {
        public IEditorInstance EditorInstance
        {
            // Null when DataContext has been replaced with something that is not an
            // IEditorInstance.
            get => DataContext as IEditorInstance;
        }

        public AppEditor(IEditorInstance editor)
        {
            InitializeComponent();

            this.DataContext = editor;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove requires the left button to be pressed, so it is only called from this
            // handler.
            this.DragMove();
        }

        /// <summary>
        /// A PasswordBox offers its password to no binding, so it is handed to the login page here.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (EditorInstance?.LoginPageVM is LoginPageViewModel loginPage)
                loginPage.Password = ((PasswordBox)sender).Password;
        }
    }
}
