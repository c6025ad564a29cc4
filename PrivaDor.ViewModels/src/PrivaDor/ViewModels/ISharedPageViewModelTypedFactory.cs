using ElviDex.SDK.Authentication;

namespace PrivaDor.ViewModels
{
    /// <summary>
    /// Builds the pages the apps share (the container makes it a typed factory; the arguments
    /// match the constructor parameters by name).
    /// </summary>
    public interface ISharedPageViewModelTypedFactory
    {
        ILoginPageViewModel CreateLoginPageViewModel(IAuthenticationClient authenticationClient, bool attemptAutoLogin);
    }
}
