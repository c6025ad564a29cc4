using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElviDex.SDK.Authentication;
using ElviDexMVVM;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface ILoginPageViewModel
    {
        /// <summary>Raised with <see cref="LoginAttemptedEventArgs"/> after each sign-in attempt.</summary>
        event EventHandler LoginAttempted;

        /// <summary>Raised with <see cref="AuthErrorThrownEventArgs"/> when the sign-in service refuses.</summary>
        event EventHandler AuthErrorThrown;

        /// <summary>Signs out and clears the stored refresh token.</summary>
        void Deauth();
    }

    /// <summary>
    /// The login page: signs in with user name and password, or at start-up from the stored refresh
    /// token.
    /// </summary>
    public class LoginPageViewModel : BaseViewModel, ILoginPageViewModel
    {
        private readonly IAuthenticationClient authenticationClient;
        private string _username;
        private string _password;

        public LoginPageViewModel(IAuthenticationClient authenticationClient, bool attemptAutoLogin)
        {
            this.authenticationClient = authenticationClient;
            LoginCommand = new RelayCommand(Login);
            if (attemptAutoLogin && authenticationClient.HasPersistedRefreshToken)
                AutoLogin();
        }

        public event EventHandler LoginAttempted;

        public event EventHandler AuthErrorThrown;

        public string Username
        {
            get { return _username; }
            set
            {
                if (_username == value)
                    return;
                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password == value)
                    return;
                _password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        public ICommand LoginCommand { get; }

        public void Deauth()
        {
            authenticationClient.Deauthenticate();
        }

        private async void Login()
        {
            try
            {
                await authenticationClient.Authenticate(Username, Password);
                LoginAttempted?.Invoke(this, new LoginAttemptedEventArgs(LoginResult.Success, authenticationClient.GetUserId()));
            }
            catch (AuthenticationError e)
            {
                AuthErrorThrown?.Invoke(this, new AuthErrorThrownEventArgs(e.Message));
                LoginAttempted?.Invoke(this, new LoginAttemptedEventArgs(LoginResult.Failure));
            }
        }

        private async void AutoLogin()
        {
            // Yields first, so the events come after the constructor has returned and the caller
            // has attached its handlers.
            await Task.Yield();
            try
            {
                await authenticationClient.RefreshToken();
                LoginAttempted?.Invoke(this, new LoginAttemptedEventArgs(LoginResult.Success, authenticationClient.GetUserId()));
            }
            catch (AuthenticationError e)
            {
                AuthErrorThrown?.Invoke(this, new AuthErrorThrownEventArgs(e.Message));
            }
        }
    }
}
