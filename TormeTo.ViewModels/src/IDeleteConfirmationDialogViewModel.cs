/*
 * Declares a delete-confirmation dialog with a visibility flag, confirm and cancel commands, and a
 * start method that takes an app id, a name and an Action.
 */
using System;
using System.Windows.Input;

namespace TormeTo.ViewModels
{
  public interface IDeleteConfirmationDialogViewModel
  {
    bool ConfirmDeleteDialogVisible { get; set; }
    ICommand ConfirmAppDeletionCommand { get; set; }
    ICommand CancelAppDeletionCommand { get; set; }
    void CommenceAppDeletion(string appId, string name, Action deletionCallback);
  }
}
