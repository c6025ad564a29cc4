/*
 * Wraps a Rhino unit system in a bindable view model whose display name is the enum name split at
 * capital letters. Both properties are set once in the constructor through private setters, which
 * raise change notifications only when the value differs.
 */
#region

using System;
using Rhino;
using ElviDexMVVM;

#endregion

namespace LanroVio.ViewModels
{
    public interface IUnitSystemViewModel
    {
        string Name { get; }

        UnitSystem UnitSystem { get; }
    }

    public class UnitSystemViewModel : BaseViewModel, IUnitSystemViewModel
    {
        private string _name;

        private UnitSystem _unitSystem;

        public string Name
        {
            get => _name;
            private set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                RaisePropertyChanged(@"Name");
            }
        }

        public UnitSystem UnitSystem
        {
            get => _unitSystem;
            private set
            {
                if (_unitSystem == value)
                    return;
                _unitSystem = value;
                RaisePropertyChanged(@"UnitSystem");
            }
        }

        public UnitSystemViewModel(UnitSystem system)
        {
            UnitSystem = system;
            // Name is built from the UnitSystem property, so UnitSystem must be assigned first.
            Name = SplitPascal(UnitSystem.ToString());
        }

        /// <summary>
        /// Puts a space before each uppercase letter, then drops the first character. For example,
        /// "PrinterPoint" becomes " Printer Point" and then "Printer Point".
        /// </summary>
        private string SplitPascal(string pascal)
        {
            var tmp = string.Empty;
            foreach (var ch in pascal)
                if (char.IsUpper(ch))
                {
                    tmp += @" ";
                    tmp += ch;
                }
                else
                {
                    tmp += ch;
                }

            return tmp.Substring(1);
        }
    }
}
