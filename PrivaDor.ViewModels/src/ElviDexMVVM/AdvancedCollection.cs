using System.Collections.ObjectModel;

namespace ElviDexMVVM
{
    /// <summary>
    /// An observable collection for lists the views bind to.
    /// </summary>
    public class AdvancedCollection<T> : ObservableCollection<T>
    {
    }
}
