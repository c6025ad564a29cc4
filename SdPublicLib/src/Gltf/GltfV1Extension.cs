/*
 * Holds a glTF extension declaration: its name and whether it is required, set only in the
 * constructor.
 */
using System;

namespace ElviDex.Public.Gltf
{
    class GltfV1Extension : IGltfV1Extension
    {
        public GltfV1Extension(string name, Boolean required)
        {
            Name = name;
            Required = required;
        }

        public string Name { get; private set; }

        public Boolean Required { get; private set; }
    }
}
