/*
 * Models an accessor that feeds one vertex attribute, and supplies the attribute key that names it
 * in a mesh primitive. The key is the enum name, except that version 2 appends a set index of 0 to
 * texture coordinate, color, joint and weight attributes.
 */
using System;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1AttributeAccessor : GltfV1Accessor, IGltfV1AttributeAccessor
    {
        /// <summary>
        /// All accessor data goes to the base class; only the attribute kind is stored here.
        /// </summary>
        public GltfV1AttributeAccessor(IGltfV1BufferView bufferView, long byteOffset, GltfAccessorComponentType componentType, uint count, GltfAccessorType type, GltfAccessorAttributeType attributeType, float[] min = null, float[] max = null, bool? normalized = null) : base(bufferView, byteOffset, componentType, count, type, min, max, normalized)
        {
            this.AttributeType = attributeType;
        }

        public GltfAccessorAttributeType AttributeType
        {
            get;
            private set;
        }
        /// <summary>
        /// Version 2 names texture coordinates, color, joints and weights with a set index, fixed
        /// here at 0. Every other case uses the enum name unchanged.
        /// </summary>
        public string GetAttributeTypeName(bool glTFv1 = true)
        {
            // see: https://github.com/KhronosGroup/glTF/blob/master/specification/1.0/gltf_1.0_to_2.0.md#attribute-mapping
            if(!glTFv1)
            {
                // For example, TEXCOORD stays "TEXCOORD" for version 1 but becomes "TEXCOORD_0"
                // for version 2, so only the first set of each such kind can be named.
                if (AttributeType == GltfAccessorAttributeType.TEXCOORD)
                {
                    return "TEXCOORD_0";
                }
                if(AttributeType == GltfAccessorAttributeType.COLOR)
                {
                    return "COLOR_0";
                }
                if (AttributeType == GltfAccessorAttributeType.JOINTS)
                {
                    return "JOINTS_0";
                }
                if (AttributeType == GltfAccessorAttributeType.WEIGHTS)
                {
                    return "WEIGHTS_0";
                }
            }
            // Reached for version 1 and for version 2 kinds without a set index, such as a
            // position or normal attribute.
            return Enum.GetName(typeof(GltfAccessorAttributeType), AttributeType);
        }
    }
}
