/*
 * Stands for a null value that keeps only a type hint, or the state copied from another item. Its
 * typed Equals and its hash use object identity, so distinct instances never compare equal.
 */
#region

using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    internal class NullSdDtfDataItem : SdDtfDataItem, INullSdtfDataItem
    {
        public NullSdDtfDataItem(ISdDtfTypeHint typeHint) : base(null, typeHint, null)
        {
        }

        public NullSdDtfDataItem(ISdDtfDataItem dataItem) : base(dataItem)
        {
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override bool Equals(ISdDtfDataItem other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
