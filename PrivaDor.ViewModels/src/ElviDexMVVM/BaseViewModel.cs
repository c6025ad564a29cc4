using System.ComponentModel;

namespace ElviDexMVVM
{
    /// <summary>
    /// Base of every view model: raises <see cref="PropertyChanged"/> for the property names its
    /// subclasses pass.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
