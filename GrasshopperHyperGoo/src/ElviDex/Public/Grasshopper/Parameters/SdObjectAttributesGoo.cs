/*
 * Grasshopper goo that holds an ElviDex attributes object; it is valid whenever that object is
 * non-null.
 */
using Grasshopper.Kernel.Types;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class SdObjectAttributesGoo : GH_Goo<ISdObjectAttributes>
    {
        public SdObjectAttributesGoo(ISdObjectAttributes att)
        {
            this.Value = att;
        }

        public SdObjectAttributesGoo()
        {
        }

        /// <summary>
        /// Used by Duplicate. The copy receives a shallow clone of the attributes, so the two goos
        /// don't share one attributes object.
        /// </summary>
        public SdObjectAttributesGoo(SdObjectAttributesGoo other)
        {
            Value = other.Value.ShallowClone();
        }

        public override bool IsValid => Value != null;

        #region public strings

        public override string TypeName => "ElviDex Attributes";

        public override string TypeDescription => "A collection of ElviDex attributes";

        #endregion

        #region IGH_Goo casting methods

        public override IGH_Goo Duplicate()
        {
            return new SdObjectAttributesGoo(this);
        }

        public override string ToString()
        {
            // Shows how many user dictionary entries the attributes hold; for example, three
            // entries give "SD Attributes [3]".
            return $"SD Attributes [{Value.UserDictionary.Count}]";
        }

        #endregion
    }
}
