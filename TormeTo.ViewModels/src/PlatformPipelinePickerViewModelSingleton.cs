/*
 * Backs the pipeline picker view. It shows either a list of pipeline types to choose from or a
 * notice that none were found. SetLoadedPlatformPipelineTypes picks which of the two views is
 * visible. For a non-empty input, it also builds one item view model per type through the factory.
 * The items call back into SelectPlatformPipeline, which raises PlatformPipelineSelected, and the
 * close command raises ClosePressed; subscribers such as the startup helper react to those events.
 */
using ElviDexMVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace TormeTo.ViewModels
{
    /// <inheritdoc/>
    public class PlatformPipelinePickerViewModelSingleton : BaseViewModel, IPlatformPipelinePickerViewModel
    {
        private ICommand _closeCommand;
        private ObservableCollection<IPlatformPipelineItemControlViewModel> _loadedPipelines;
        /// <summary>
        /// Must be set before a non-empty type list is loaded, because LoadPipelines creates every
        /// item through it.
        /// </summary>
        private IViewModelTypedFactory _viewModelFactory;
        
        /// <inheritdoc/>
        public ICommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }
                _closeCommand = value;
                RaisePropertyChanged(nameof(CloseCommand));
            }
        }

        /// <summary>
        /// Visibility's default value is Visible, so both views start visible until one of the Show
        /// methods runs.
        /// </summary>
        private System.Windows.Visibility _multiplePipelineVisibility;
        
        /// <summary>
        /// Whether the view showing multiple loaded pipelines is visible.
        /// </summary>
        public System.Windows.Visibility MultiplePipelineVisibility
        {
            get => _multiplePipelineVisibility;
            set
            {
                if (_multiplePipelineVisibility == value)
                {
                    return;
                }

                _multiplePipelineVisibility = value;
                RaisePropertyChanged(nameof(MultiplePipelineVisibility));
            }
        }

        private System.Windows.Visibility _missingPipelineVisibility;
        
        /// <summary>
        /// Whether the view showing when no pipelines were found visible.
        /// </summary>
        public System.Windows.Visibility MissingPipelineVisibility
        {
            get => _missingPipelineVisibility;
            set
            {
                if (_missingPipelineVisibility == value)
                {
                    return;
                }

                _missingPipelineVisibility = value;
                RaisePropertyChanged(nameof(MissingPipelineVisibility));
            }
        }

        /// <inheritdoc/>
        public ObservableCollection<IPlatformPipelineItemControlViewModel> LoadedPipelines
        {
            get => _loadedPipelines;
            set
            {
                if (Equals(_loadedPipelines, value))
                {
                    return;
                }
                _loadedPipelines = value;
                RaisePropertyChanged(nameof(LoadedPipelines));
            }
        }
        
        /// <inheritdoc/>
        public IViewModelTypedFactory ViewModelFactory
        {
            // The getter is private, so other classes can assign the factory but not read it back.
            private get => _viewModelFactory;
            set
            {
                if (Equals(_viewModelFactory, value))
                {
                    return;
                }

                _viewModelFactory = value;
                RaisePropertyChanged(nameof(ViewModelFactory));
            }
        }

        /// <summary>
        /// Initializes a new <see cref="PlatformPipelinePickerViewModelSingleton"/>
        /// </summary>
        public PlatformPipelinePickerViewModelSingleton(): this(new List<Type>())
        {}

        /// <summary>
        /// Initializes a new <see cref="PlatformPipelinePickerViewModelSingleton"/>
        /// </summary>
        /// <param name="types">The platform pipeline types to display.</param>
        public PlatformPipelinePickerViewModelSingleton(IEnumerable<Type> types)
        {
            // The collection is created once here and only added to afterwards, so the view can
            // bind to it from the start.
            LoadedPipelines = new ObservableCollection<IPlatformPipelineItemControlViewModel>();
            CloseCommand = new RelayCommand(Close);
        }

        /// <inheritdoc/>
        public void SetLoadedPlatformPipelineTypes(IEnumerable<Type> types)
        {
            // Only an empty sequence shows the missing view; a non-empty one is loaded and
            // switches to the selection view.
            if (types != null && types.Count() == 0)
            {
                ShowPipelineMissingDialog();
                return;
            }
            LoadPipelines(types);
            ShowPipelineSelectDialog();
        }

        /// <inheritdoc/>
        public void SelectPlatformPipeline(Type type)
        {
            OnPlatformSelected(type);
        }

        /// <summary>
        /// Each type becomes an item view model that receives this picker as its parent, which is
        /// how the item's select command reaches SelectPlatformPipeline.
        /// </summary>
        private void LoadPipelines(IEnumerable<Type> types)
        {
            foreach (var type in types)
            {
                IPlatformPipelineItemControlViewModel itemVM = ViewModelFactory.CreatePlatformPipelineItemControlViewModel(type, this);
                // Items are appended to whatever the collection already holds.
                LoadedPipelines.Add(itemVM);
            }
        }

        private void Close()
        {
            OnClosePressed(EventArgs.Empty);
        }

        /// <inheritdoc/>
        public event EventHandler ClosePressed;

        /// <summary>
        /// Copying the handler to a local before invoking means an unsubscription between the null
        /// check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnClosePressed(EventArgs e)
        {
            EventHandler handler = ClosePressed;
            handler?.Invoke(this, e);
        }

        /// <inheritdoc/>
        public event EventHandler<Type> PlatformPipelineSelected;

        /// <summary>
        /// The selected Type is passed as the event argument; the startup helper uses it as the
        /// container's preferred pipeline implementation.
        /// </summary>
        protected virtual void OnPlatformSelected(Type type)
        {
            EventHandler<Type> handler = PlatformPipelineSelected;
            handler?.Invoke(this, type);
        }

        /// <summary>
        /// Shows the pipeline missing dialog.
        /// </summary>
        void ShowPipelineMissingDialog()
        {
            // The two visibilities are always set as a pair, so after either Show method exactly
            // one view is visible.
            MultiplePipelineVisibility = System.Windows.Visibility.Collapsed;
            MissingPipelineVisibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Shows the pipeline select dialog.
        /// </summary>
        void ShowPipelineSelectDialog()
        {
            MultiplePipelineVisibility = System.Windows.Visibility.Visible;
            MissingPipelineVisibility = System.Windows.Visibility.Collapsed;
        }
    }
}
