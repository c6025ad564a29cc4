/*
 * Declares the material and texture contracts: a material holds scalar PBR values, colors, an
 * alpha mode and texture slots keyed by TextureType, and converts to and from the material JSON
 * through LoadFromElviDexJObject and ToElviDexJObject. ITextureFactory makes a texture either from
 * a URI or from a bitmap. IMaterialFactory builds materials either by version or from a color with
 * optional PBR values and texture URIs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Material
{
    /// <summary>
    /// The texture slots of a material; each maps to one texture key of the material JSON.
    /// </summary>
    public enum TextureType
    {
        Albedo,
        Metalness,
        Roughness,
        Height,
        Normal,
        Transparency,
        Emissive
    }

    /// <summary>
    /// V1 is the "1.0" layout, V2 the "2.0" PBR layout, GLTF2 PBR with emissive and alpha.
    /// </summary>
    public enum MaterialVersion
    {
        V1,
        V2,
        GLTF2
    }

    /// <summary>
    /// The names are written as they are to glTF 2.0 and to the material JSON.
    /// </summary>
    public enum MaterialAlphaMode
    {
        OPAQUE,
        MASK,
        BLEND
    }

    /// <summary>
    /// A texture is known by its Type slot and has separate checks for its Uri and its Bitmap,
    /// matching the two ITextureFactory overloads.
    /// </summary>
    public interface ITexture : IEquatable<ITexture>
    {
        TextureType Type { get; }
        Uri Uri { get; }
        bool HasValidUri { get; }
        bool HasAbsoluteUri { get; }
        bool HasValidBitmap { get; }
        string Id { get; }
        Bitmap Bitmap { get; }
        ITexture DeepClone();
    }

    public interface IMaterial : IEquatable<IMaterial>
    {
        IMaterial DeepClone();
        string Name { get; set; }
        MaterialVersion Version { get; }
        int Type { get; set; }
        int TypeFamily { get; }
        int TypeKind { get; }
        Color Color { get; set; }
        /// <summary>
        /// Metalness, roughness and alpha cutoff are read-only properties; they change only through
        /// the Set methods, which report back through their bool result.
        /// </summary>
        double Metalness { get; }
        bool SetMetalness(double value);
        double Roughness { get; }
        bool SetRoughness(double value);
        double Transparency { get; }
        bool FlatShading { get; }
        MaterialAlphaMode AlphaMode { get; set; }
        double AlphaCutoff { get; }
        bool SetAlphaCutoff(double value);
        Color Emissive { get; set; }
        bool DoubleSided { get; set; }
        IEnumerable<ITexture> Textures { get; }
        ITexture GetTexture(TextureType type);
        bool HasTexture(TextureType type);
        bool SetTexture(TextureType type, string uri, bool expectAbsoluteUri = false);
        void SetTexture(TextureType type, Bitmap bitmap);
        void LoadFromElviDexJObject(JObject content);
        JObject ToElviDexJObject(bool viewer2compat);
        Color PhongAmbient { get; }
        Color PhongDiffuse { get; }
        Color PhongEmission { get; }
        Color PhongSpecular { get; }
        double PhongShininess { get; }
        bool IsPhongMaterial { get; }
    }

    public interface IMaterialFactory
    {
        IMaterial CreateDefault();
        IMaterial Create(MaterialVersion version);
        IMaterial Create(Color color);
        IMaterial Create(Color color, bool flatShading);
        /// <summary>
        /// This overload gives the color, the PBR scalars, two texture URIs and flat shading in one
        /// call; the shorter overloads leave most of these out.
        /// </summary>
        IMaterial Create(Color color, double metalness, double roughness, double transparency, string bitmapTextureUri, string metallicRoughnessTextureUri, bool flatShading);
    }

    public interface ITextureFactory
    {
        ITexture Create(Bitmap bitmap, TextureType type);
        ITexture Create(string uri, TextureType type);
    }
}
