/*
 * Wraps one pipeline type as an entry in the pipeline picker list. The constructor keeps the type
 * and the picker that owns the entry, and takes the display name from the type. Running
 * SelectCommand hands the stored type back to that picker, which announces the selection to its
 * listeners.
 */
using ElviDexMVVM;
using System;
using System.Windows.Input;


namespace TormeTo.ViewModels
{
    /// <inheritdoc/>
    public class PlatformPipelineItemControlViewModel: BaseViewModel, IPlatformPipelineItemControlViewModel
    {
        private Type _innerType;
        private IPlatformPipelinePickerViewModel _parent;

        private ICommand _selectCommand;
        private string _name;

        private void Select()
        {
            // The parent decides what selection means; this entry only forwards its own type.
            _parent.SelectPlatformPipeline(_innerType);
        }

        /// <summary>
        /// Command to execute when the pipeline should be selected.
        /// </summary>
        public ICommand SelectCommand
        {
            get => _selectCommand;
            set
            {
                if (Equals(_selectCommand, value))
                {
                    return;
                }
                _selectCommand = value;
                RaisePropertyChanged(nameof(SelectCommand));
            }
        }
        
        /// <summary>
        /// Initializes a new <see cref="PlatformPipelineItemControlViewModel"/>
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="parent">The pipeline picker model.</param>
        public PlatformPipelineItemControlViewModel(Type type, IPlatformPipelinePickerViewModel parent)
        {
            _innerType = type;
            _parent = parent;
            // Type.Name is the short name without the namespace, so two types with the same name
            // in different namespaces show the same text.
            Name = type.Name;
            SelectCommand = new RelayCommand(Select);
        }

        /// <summary>
        /// The name is the type.
        /// </summary>
        public string Name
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
    }
}
