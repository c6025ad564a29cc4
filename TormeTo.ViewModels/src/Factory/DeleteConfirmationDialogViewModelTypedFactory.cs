/*
 * Declares a factory that builds a new delete-confirmation dialog view model from no arguments.
 */
namespace TormeTo.ViewModels.Factory
{
  public interface DeleteConfirmationDialogViewModelTypedFactory
  {
    IDeleteConfirmationDialogViewModel CreateDeleteConfirmationDialogViewModel();
  }
}
