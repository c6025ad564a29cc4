/*
 * Index path that stores the given array directly, so later changes to that array show in the
 * path.
 */
namespace ElviDex.Public.SdDtf.CustomTypes
{
    public class SdTfPath : ISdTfPath
    {
        public SdTfPath (int[] indices)
        {
            Indices = indices;
        }
        public int[] Indices { get; private set; }

        /// <summary>
        /// Element-wise comparison: [0, 1] equals [0, 1] but not [0, 1, 0], which the length check
        /// rejects before the loop.
        /// </summary>
        public bool Equals(ISdTfPath other)
        {
            if (Indices.Length != other.Indices.Length) return false;
            for (int i = 0; i < Indices.Length; i++)
            {
                if (Indices[i] != other.Indices[i ]) return false;
            }
            return true;
        }

    }
}
