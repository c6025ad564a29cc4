/*
 * Wraps an int parameter value that picks one of a list of value list items, always with
 * SdStructure.Item and a null rhDefval. SelectedItem is computed from Value on each read rather
 * than stored, so the two cannot disagree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IValueListParamViewModel : IBaseParamViewModel
    {
    }

    /// <summary>
    /// A choice among value list items; the value is the chosen item's value (its index).
    /// </summary>
    public class ValueListParamViewModel : BaseParamViewModel<int>, IValueListParamViewModel
    {
        public ValueListParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, List<SdValueListItem> items, int uiOrder, ParamTypeFamily typeFamily, int value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, SdStructure.Item, typeFamily, null, value)
        {
            Items = items;
            // SelectedItem has no field of its own; re-raising its change whenever Value changes
            // keeps anything bound to it up to date.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Value))
                    RaisePropertyChanged(nameof(SelectedItem));
            };
        }

        public List<SdValueListItem> Items { get; }

        public SdValueListItem SelectedItem
        {
            // The item value and Value are compared as objects, so a match needs both the same
            // type and the same value; null is returned when no item matches.
            get { return Items.FirstOrDefault(i => Equals(i.Value, Value)); }
            // The item given must not be null. Its value is cast to int and becomes Value, and
            // that change in turn raises the SelectedItem notification through the handler set up
            // in the constructor.
            set { Value = (int)value.Value; }
        }
    }
}
