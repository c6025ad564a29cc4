using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    /// <summary>
    /// Holds the extension declarations added by subclasses, in the order they were added.
    /// </summary>
    class GltfV1Base
    {
        private List<IGltfV1Extension> _Extensions;

        public GltfV1Base()
        {
            _Extensions = new List<IGltfV1Extension>();
        }

        /// <summary>
        /// Adds an extension declaration object to the <see cref="GltfV1Base"/>
        /// </summary>
        /// <param name="extension">The extension to add.</param>
        protected void AddExtension(IGltfV1Extension extension)
        {
            // Duplicates are not filtered, so the same extension can be declared twice.
            _Extensions.Add(extension);
        }

        public IEnumerable<IGltfV1Extension> Extensions
        {
            get
            {
                // The live list is exposed, so callers that cast it back to a list can change it.
                return _Extensions;
            }
        }
    }
}
