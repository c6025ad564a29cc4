using ElviDex.Common.Attributes;
using ElviDex.Public.SdDtf;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.Util
{
    public class ChunkWrapper : IChunkWrapper
    {
        public ISdDtfChunk Chunk { get; private set; }
        private ISdtfUtils SdtfUtils;

        public ChunkWrapper(ISdDtfChunk chunk, ISdtfUtils sdtfUtils)
        {

            Chunk = chunk;
            SdtfUtils = sdtfUtils;

        }

        public string Id
        {
            get
            {
                // The chunk's Name is treated as its id; this returns null when Chunk is null.
                return Chunk?.Name;
            }
        }

        /// <summary>
        /// Reads the "Name" attribute; returns null when it is missing or its value is not a
        /// string. Unlike Id, this throws if Chunk is null.
        /// </summary>
        public string Name
        {
            get
            {               
                if (Chunk.Attributes != null && Chunk.Attributes.TryGetValue("Name", out var nameItem))
                {
                    return nameItem.Value as string;                    
                }

                return null;
            }
        }

        /// <summary>
        /// Matches on either key alone, so passing null for one argument still matches a chunk
        /// whose id or name is also null.
        /// </summary>
        public bool MatchesIdOrName(string id, string name)
        {
            if (this.Id == id)
            {
                return true;
            }

            if (this.Name == name)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks only at the first item of the first node; returns false when there are no nodes or
        /// items, or when the value cannot be cast.
        /// </summary>
        public bool TryGetFirstValue<T>(out T value)
        {
            var firstNode = Chunk.Nodes.FirstOrDefault();
            object foundObj = firstNode?.Items.FirstOrDefault()?.Value;

            return this.TryCastObject(foundObj, out value);

        }

        /// <summary>
        /// Tries, in order, a direct type check, Convert.ChangeType, then a constructor of T taking
        /// the value; a FormatException or OverflowException from ChangeType returns false.
        /// </summary>
        private bool TryCastObject<T>(object objectToCast, out T castObject)
        {
            castObject = default;
            if (objectToCast == null)
            {
                return false;
            }

            if (objectToCast is T)
            {
                castObject = (T)objectToCast;
                return true;
            }

            try
            {
                castObject = (T)System.Convert.ChangeType(objectToCast, typeof(T));
                return true;
            }
            catch (System.FormatException)
            {
                return false;
            }
            catch (System.OverflowException)
            {
                return false;
            }
            catch (System.InvalidCastException)
            {
                try
                {
                    castObject = (T)System.Activator.CreateInstance(typeof(T), objectToCast);
                    return true;
                }
                catch
                {
                    return false;
                }

            }

        }

        /// <summary>
        /// The result is lazy: casting and hyper-object creation run only when it is enumerated. It
        /// returns true whenever Nodes is non-null, even if nothing matches.
        /// </summary>
        public bool TryGetValues<T>(out IEnumerable<IHyperObject> hyperObjs)
        {
            hyperObjs = null;
            if (Chunk?.Nodes != null)
            {
                hyperObjs = Chunk.Nodes.Where(n => n.Items != null).SelectMany(n => n.Items
                    .Where(i => this.TryCastObject<T>(i.Value, out _))
                    .Select(i => SdtfUtils.CreateHyperObject(i)));
            }

            return hyperObjs != null;
        }
    }
}
