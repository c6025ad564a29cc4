using System;
using System.Windows.Input;

namespace ElviDexMVVM
{
    /// <summary>
    /// A command that runs the action it is given and can always execute. It has no parameterless
    /// constructor, so the container cannot build one to inject into ICommand properties.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
