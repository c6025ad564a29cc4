/*
 * Export and absorb are inverses. Export reads the items' check flags into one comma string, and
 * absorb writes the flags back from such a string, so the items list itself is the stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf.Util;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface ICheckListParamViewModel : IBaseParamViewModel
    {
    }

    /// <summary>
    /// Choices that are each checked or not; the value is the values of the checked items joined
    /// by ",".
    /// </summary>
    public class CheckListParamViewModel : BaseParamViewModel, ICheckListParamViewModel
    {
        public CheckListParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, List<SdCheckListItem> items, int uiOrder, ParamTypeFamily typeFamily)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, SdStructure.Item, typeFamily, null)
        {
            Items = items;
        }

        public List<SdCheckListItem> Items { get; }

        /// <summary>
        /// If items with values 1, 2 and 3 have 1 and 3 checked, the export is "1,3". With none
        /// checked the export is an empty string, which is not null, so Export still goes past its
        /// null check.
        /// </summary>
        protected override object ExportValue => string.Join(",", Items.Where(i => i.IsChecked).Select(i => i.Item.Value));

        public override void Absorb(IChunkWrapper chunk)
        {
            if (!chunk.TryGetFirstValue<string>(out var value))
                return;
            // Each item's flag is set both ways, not only turned on: "1,3" checks items 1 and 3
            // and unchecks item 2.
            var checkedValues = value.Split(',');
            foreach (var item in Items)
                item.IsChecked = checkedValues.Contains(item.Item.Value.ToString());
        }
    }
}
