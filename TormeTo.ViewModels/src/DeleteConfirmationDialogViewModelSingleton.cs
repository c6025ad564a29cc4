/*
 * Drives a delete-confirmation dialog for one model at a time. CommenceAppDeletion shows the
 * dialog and stores the pending id, name and completion callback. The confirm and cancel commands
 * then act on that stored state. Confirming hides the dialog, asks the client instance to delete
 * the model and reports the outcome. On success it fires the callback, and it clears the pending
 * state unless a newer deletion has replaced it. Cancelling hides the dialog and clears the state
 * at once.
 */
using System;
using System.Windows.Input;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDexMVVM;

namespace TormeTo.ViewModels
{
    /// <inheritdoc/>
    public class DeleteConfirmationDialogViewModelSingleton : BaseViewModel, IDeleteConfirmationDialogViewModel
    {
        /// <summary>
        /// Backing field for the flag the view binds to; Show and Hide are the only places in this
        /// class that change it apart from the confirm handler.
        /// </summary>
        private bool _confirmDeleteDialogVisible;

        /// <inheritdoc/>
        public bool ConfirmDeleteDialogVisible
        {
            get => _confirmDeleteDialogVisible;
            set
            {
                // Skipping equal values keeps the view from getting a change notification when
                // nothing changed.
                if (_confirmDeleteDialogVisible == value)
                {
                    return;
                }

                _confirmDeleteDialogVisible = value;
                RaisePropertyChanged(nameof(ConfirmDeleteDialogVisible));
            }
        }

        private ICommand _confirmAppDeletionCommand;

        /// <inheritdoc/>
        public ICommand ConfirmAppDeletionCommand
        {
            get => _confirmAppDeletionCommand;
            set
            {
                if (Equals(_confirmAppDeletionCommand, value))
                {
                    return;
                }
                _confirmAppDeletionCommand = value;
                RaisePropertyChanged(nameof(ConfirmAppDeletionCommand));
            }
        }

        private ICommand _cancelAppDeletionCommand;

        /// <inheritdoc/>
        public ICommand CancelAppDeletionCommand
        {
            get => _cancelAppDeletionCommand;
            set
            {
                if (Equals(_cancelAppDeletionCommand, value))
                {
                    return;
                }
                _cancelAppDeletionCommand = value;
                RaisePropertyChanged(nameof(CancelAppDeletionCommand));
            }
        }

        /// <summary>
        /// Set once in the constructor and used for both the delete request and the success and
        /// error messages.
        /// </summary>
        private ITormeToInstance _clientInstance;

        /// <summary>
        /// Client instance to communicate to.
        /// </summary>
        private ITormeToInstance ClientInstance
        {
            get => _clientInstance;
            set
            {
                if (Equals(_clientInstance, value))
                {
                    return;
                }
                _clientInstance = value;
                RaisePropertyChanged(nameof(ClientInstance));
            }
        }

        /// <summary>
        /// Together with the name and callback below, this is the pending-deletion state that
        /// Cleanup resets and CommenceAppDeletion fills.
        /// </summary>
        private string _appId;

        /// <summary>
        /// Model ID of the model to delete.
        /// </summary>
        private string AppId
        {
            get => _appId;
            set
            {
                // Ordinal comparison means ids that differ only by case count as different and
                // raise a notification.
                if (string.Equals(_appId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _appId = value;
                RaisePropertyChanged(nameof(AppId));
            }
        }

        private string _name;

        /// <summary>
        /// The name of the model to delete.
        /// </summary>
        private string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private Action _deleteCompletedCallback;

        /// <summary>
        /// Callback to invoke once the app has successfully deleted.
        /// </summary>
        private Action DeleteCompletedCallback
        {
            get => _deleteCompletedCallback;
            set
            {
                if (Equals(_deleteCompletedCallback, value))
                {
                    return;
                }
                _deleteCompletedCallback = value;
                RaisePropertyChanged(nameof(DeleteCompletedCallback));
            }
        }

        /// <summary>
        /// Initializes a new <see cref="DeleteConfirmationDialogViewModelSingleton"/>
        /// </summary>
        /// <param name="instance"></param>
        public DeleteConfirmationDialogViewModelSingleton(ITormeToInstance instance)
        {
            ClientInstance = instance;
            // Both commands are created once here and wrap the private handlers below.
            ConfirmAppDeletionCommand = new RelayCommand(ConfirmAppDeletion);
            CancelAppDeletionCommand = new RelayCommand(CancelAppDeletion);
        }

        /// <summary>
        /// Hides first and then clears, so a later confirm without a new CommenceAppDeletion has no
        /// stale id to act on.
        /// </summary>
        private void CancelAppDeletion()
        {
            Hide();
            Cleanup();
        }

        /// <summary>
        /// Resets all three pieces of pending state together so they never refer to different
        /// deletions.
        /// </summary>
        private void Cleanup()
        {
            AppId = null;
            Name = null;
            DeleteCompletedCallback = null;
        }

        /// <inheritdoc/>
        public void CommenceAppDeletion(string appId, string name, Action deleteCompletedCallback)
        {
            // The dialog becomes visible before the state is stored; a confirm handled in between
            // would read the previous values.
            Show();
            AppId = appId;
            Name = name;
            DeleteCompletedCallback = deleteCompletedCallback;
        }

        /// <summary>
        /// async void because it runs as a command handler; exceptions from the awaited delete are
        /// caught below rather than escaping.
        /// </summary>
        private async void ConfirmAppDeletion()
        {
            // The dialog is hidden before the request, so it does not stay open while the delete
            // is awaited.
            ConfirmDeleteDialogVisible = false;

            // The pending state is copied locally because it could be replaced while the
            // request is awaited.
            string appId = AppId;
            string name = Name;
            Action deleteCompletedCallback = DeleteCompletedCallback;

            try
            {
                BaseResponseDto result = await ClientInstance.DeleteModel(appId);

                // A result whose Success is false falls through with no message; only an exception
                // reaches the error branch.
                if (result.Success)
                {
                    ClientInstance.ShowSuccessMessage(string.Format("Successfully deleted '{0}.'", name));

                    // Remove the card view from client instance model.
                    if (deleteCompletedCallback != null)
                    {
                        // BeginInvoke starts the callback without waiting for it, and no
                        // completion callback or state object is passed.
                        deleteCompletedCallback.BeginInvoke(null, null);
                    }
                }
            }
            catch 
            {
                // The message uses the locally copied name, so it still names the right model if
                // the pending state changed meanwhile.
                ClientInstance.ShowErrorMessage(string.Format("Failed to delete '{0}'", name));
            }
            finally
            {
                // The pending state is cleared whatever the outcome unless a new deletion has
                // replaced it, so a later confirm without CommenceAppDeletion passes a null id.
                if (string.Equals(AppId, appId, StringComparison.Ordinal)
                    && string.Equals(Name, name, StringComparison.Ordinal)
                    && Equals(DeleteCompletedCallback, deleteCompletedCallback))
                {
                    Cleanup();
                }
            }
        }

        private void Show()
        {
            ConfirmDeleteDialogVisible = true;
        }

        private void Hide()
        {
            ConfirmDeleteDialogVisible = false;
        }
    }
}
