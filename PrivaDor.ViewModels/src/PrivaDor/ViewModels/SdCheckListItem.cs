/*
 * Pairs one fixed value list item with a checked flag for a check list. The flag's setter returns
 * early when the value is unchanged, so a change notification for IsChecked goes out only on a
 * real transition, and setting the same state twice raises nothing.
 */
using ElviDexMVVM;
using TalviRix;

namespace PrivaDor.ViewModels
{
    /// <summary>
    /// One choice of a check list and whether it is checked.
    /// </summary>
    public class SdCheckListItem : BaseViewModel
    {
        private bool _isChecked;

        public SdCheckListItem(SdValueListItem item, bool isChecked)
        {
            Item = item;
            _isChecked = isChecked;
        }

        public SdValueListItem Item { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }
}
