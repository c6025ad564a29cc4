/*
 * Describes a surface material (base color, metalness, roughness, transparency, emissive color,
 * alpha settings, shading flags, a preset type number and at most one texture per texture type)
 * and converts it to and from a JSON object. Every constructor first calls Reset to install
 * defaults and then overrides selected values. The copy constructor clones each texture so copies
 * never share texture objects. LoadFromElviDexJObject merges optional, type-checked keys into the
 * current state, while ToElviDexJObject picks one of three JSON shapes from Version and the
 * viewer2compat flag. Equals and GetHashCode use the same set of properties, so equal materials
 * hash alike.
 */
using ElviDex.Public.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.Extensions;

namespace ElviDex.Public.Material
{
    /// <summary>
    /// Texture dictionaries take part in equality only when the other object is also a Material;
    /// for any other IMaterial that comparison is skipped.
    /// </summary>
    public class Material : IMaterial, IEquatable<IMaterial>
    {

        /// <summary>
        /// Default material: light gray, non-metallic, fully rough, opaque, double-sided, version
        /// V1, no textures.
        /// </summary>
        public Material()
        {
            Reset();
        }
        /// <summary>
        /// Starts from the Reset defaults and changes only the version, which decides the JSON
        /// shape ToElviDexJObject writes.
        /// </summary>
        public Material(MaterialVersion version)
        {
            Reset();
            Version = version;
        }

        /// <summary>
        /// Default material with the given base color; flatShading is false unless passed.
        /// </summary>
        public Material(Color color, bool flatShading = false)
        {
            Reset();
            Color = color;
            FlatShading = flatShading;
        }

        /// <summary>
        /// Copy constructor behind DeepClone: every property value is copied, and each texture is
        /// cloned through its own DeepClone, so changing the copy's textures leaves the source
        /// untouched.
        /// </summary>
        public Material(Material other)
        {
            Reset();
            Name = other.Name;
            Color = other.Color;
            Metalness = other.Metalness;
            Roughness = other.Roughness;
            Transparency = other.Transparency;
            // Replaces the dictionary Reset just created, so the copy starts with only the
            // source's texture types.
            _textures = new Dictionary<TextureType, ITexture>();
            foreach (var textureItem in other._textures)
            {
                var type = textureItem.Key;
                var texture = textureItem.Value.DeepClone();
                _textures.Add(type, texture);
            }
            DoubleSided = other.DoubleSided;
            FlatShading = other.FlatShading;
            // Type is assigned first and then TypeFamily and TypeKind are copied directly, so the
            // copy ends with exactly the source's two parts whatever the Type setter derived.
            Type = other.Type;
            TypeFamily = other.TypeFamily;
            TypeKind = other.TypeKind;
            Version = other.Version;
            Emissive = other.Emissive;
            AlphaMode = other.AlphaMode;
            AlphaCutoff = other.AlphaCutoff;
        }

        /// <summary>
        /// Restores every property to its default and gives the material a new, empty texture
        /// dictionary. Because it is virtual and called from the constructors, a subclass override
        /// runs before that subclass's own constructor body.
        /// </summary>
        protected virtual void Reset()
        {
            Name = null;
            Version = MaterialVersion.V1;
            // Goes through the Type setter: 1 is below 10, so TypeFamily becomes 1 and TypeKind 0.
            Type = 1;
            Color = Color.LightGray;
            Metalness = 0.0;
            Roughness = 1.0;
            Transparency = 0.0;
            FlatShading = false;
            DoubleSided = true;
            Emissive = Color.Black;
            AlphaMode = MaterialAlphaMode.OPAQUE;
            AlphaCutoff = 0.5;
            _textures = new Dictionary<TextureType, ITexture>();
        }

        /// <summary>
        /// Null or empty URIs are skipped. A single metallic-roughness URI is stored as both the
        /// Metalness and the Roughness texture. SetTexture results are not checked, so a URI the
        /// Texture constructor rejects leaves that texture unset.
        /// </summary>
        public Material(Color color, double metalness, double roughness, double transparency, string bitmapTextureUri, string metallicRoughnessTextureUri, bool flatShading)
        {
            Reset();
            Color = color;
            Metalness = metalness;
            Roughness = roughness;
            Transparency = transparency;

            if (bitmapTextureUri != null && bitmapTextureUri.Length > 0)
                SetTexture(TextureType.Albedo, bitmapTextureUri);

            if (metallicRoughnessTextureUri != null && metallicRoughnessTextureUri.Length > 0)
            {
                SetTexture(TextureType.Metalness, metallicRoughnessTextureUri);
                SetTexture(TextureType.Roughness, metallicRoughnessTextureUri);
            }

            FlatShading = flatShading;
        }

        /// <summary>
        /// Indicates whether the current material is equal to another material.
        /// </summary>
        /// <param name="other">An material to compare with this material.</param>
        /// <returns>True if the current material is equal to the other parameter,
        /// false otherwise.</returns>
        public virtual bool Equals(IMaterial other)
        {
            // Compares the same properties GetHashCode mixes in, stopping at the first difference.
            if (Name != other.Name)
                return false;
            if (Version != other.Version)
                return false;
            if (Type != other.Type)
                return false;
            // System.Drawing.Color equality also compares whether a color is a named one, so
            // Color.LightGray and Color.FromArgb(211, 211, 211) count as different here.
            if (Color != other.Color)
                return false;
            if (other is Material && !Dictionary.DictionariesEqualDefault(_textures, ((Material)other)._textures))
                return false;
            // Doubles are compared exactly, with no tolerance.
            if (Metalness != other.Metalness)
                return false;
            if (Roughness != other.Roughness)
                return false;
            if (Transparency != other.Transparency)
                return false;
            if (!FlatShading.Equals(other.FlatShading))
                return false;
            if (DoubleSided != other.DoubleSided)
                return false;
            if (Emissive != other.Emissive)
                return false;
            if (AlphaMode != other.AlphaMode)
                return false;
            if (AlphaCutoff != other.AlphaCutoff)
                return false;
            return true;
        }

        /// <summary>
        /// Computes the hash code for this material instance.
        /// </summary>
        /// <returns>The hash code of this material instance.</returns>
        public override int GetHashCode()
        {
            // Multiply-by-23-and-add combination over the fields Equals compares. A null Name
            // contributes nothing instead of throwing.
            int hash = 17;
            if (Name != null)
                hash = hash * 23 + Name.GetHashCode();
            hash = hash * 23 + Version.GetHashCode();
            hash = hash * 23 + Type.GetHashCode();
            hash = hash * 23 + Color.GetHashCode();
            // Equal texture dictionaries must yield equal values from this helper for GetHashCode
            // to stay consistent with Equals.
            hash = hash * 23 + Dictionary.DictionaryHashCodeDefault(_textures);
            hash = hash * 23 + Metalness.GetHashCode();
            hash = hash * 23 + Roughness.GetHashCode();
            hash = hash * 23 + Transparency.GetHashCode();
            hash = hash * 23 + FlatShading.GetHashCode();
            hash = hash * 23 + DoubleSided.GetHashCode();
            hash = hash * 23 + Emissive.GetHashCode();
            hash = hash * 23 + AlphaMode.GetHashCode();
            hash = hash * 23 + AlphaCutoff.GetHashCode();
            return hash;
        }
        #region IMaterial implementation

        /// <summary>
        /// Independent copy via the copy constructor, textures included.
        /// </summary>
        public virtual IMaterial DeepClone()
        {
            return new Material(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// Settable only inside this class hierarchy. Outside code chooses it through a constructor
        /// or the JSON version key.
        /// </summary>
        public MaterialVersion Version { get; protected set; }

        /// <summary>
        /// Stored as the two parts TypeFamily and TypeKind.
        /// </summary>
        public int Type
        {
            get
            {
                // Read back as 100 * TypeFamily + TypeKind.
                return 100 * TypeFamily + TypeKind;
            }
            set
            {
                // Below 10 the whole value is the family and the kind is 0; negative values also
                // land here. From 10 to 99 the value splits at the tens digit, so 47 gives family
                // 4 and kind 7. From 100 upward it splits at the hundreds, so 1234 gives family 12
                // and kind 34, read back as 1234.
                if (value < 10)
                {
                    TypeFamily = value;
                    TypeKind = 0;
                }
                else if (value < 100)
                {
                    TypeFamily = (int)Math.Floor((double)value / 10);
                    TypeKind = value - 10 * TypeFamily;
                }
                else
                {
                    TypeFamily = (int)Math.Floor((double)value / 100);
                    TypeKind = value - 100 * TypeFamily;
                }
            }
        }

        public int TypeFamily { get; private set; }

        public int TypeKind { get; private set; }

        public virtual Color Color { get; set; }

        public double Metalness { get; protected set; }

        public bool SetMetalness(double value)
        {
            // Accepts only 0.0 to 1.0 inclusive. Out-of-range or NaN input returns false and keeps
            // the current value. SetRoughness and SetAlphaCutoff follow the same rule.
            if (value >= 0.0 && value <= 1.0)
            {
                Metalness = value;
                return true;
            }
            return false;
        }

        public double Roughness { get; protected set; }

        public bool SetRoughness(double value)
        {
            if (value >= 0.0 && value <= 1.0)
            {
                Roughness = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// No range is enforced on this property itself. Constructors, subclasses and JSON loading
        /// assign it directly.
        /// </summary>
        public virtual double Transparency { get; protected set; }

        /// <summary>
        /// Set only by constructors, Reset, the copy constructor or subclasses. JSON loading
        /// neither reads nor writes it.
        /// </summary>
        public bool FlatShading { get; protected set; }

        public MaterialAlphaMode AlphaMode { get; set; }

        public double AlphaCutoff { get; protected set; }

        public bool SetAlphaCutoff(double value)
        {
            if (value >= 0.0 && value <= 1.0)
            {
                AlphaCutoff = value;
                return true;
            }
            return false;
        }

        public Color Emissive { get; set; }

        /// <summary>
        /// Lazy projection over the dictionary values, in the dictionary's enumeration order.
        /// </summary>
        public IEnumerable<ITexture> Textures
        {
            get
            {
                if (_textures == null)
                    return null;
                return _textures.Select(t => t.Value);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no texture of that type is stored.
        /// </summary>
        public ITexture GetTexture(TextureType type)
        {
            if (_textures.ContainsKey(type))
            {
                return _textures[type];
            }
            return null;
        }

        public virtual bool DoubleSided { get; set; }

        #endregion IMaterial implementation

        #region Protected methods

        /// <summary>
        /// Sets the texture of the given type from an existing texture.
        /// </summary>
        /// <param name="texture">The texture</param>
        protected void SetTexture(ITexture texture)
        {
            // Keyed by the texture's own Type, so any texture already stored for that type is
            // replaced.
            _textures[texture.Type] = texture;
        }

        /// <summary>
        /// Sets the texture of the given type, specified by an URI.
        /// </summary>
        /// <param name="type">The type of the texture</param>
        /// <param name="uri">The texture URI, either absolute or relative</param>
        /// <param name="expectAbsoluteUri">Set to true if a relative URI should be rejected</param>
        /// <returns>True on success; false on failure</returns>
        public bool SetTexture(TextureType type, string uri, bool expectAbsoluteUri = false)
        {
            // The Texture constructor throws for an absolute URI that is not http or https, and
            // for a relative URI when expectAbsoluteUri is true. The Uri constructor also throws
            // on null or malformed strings. The new texture is built before the assignment, so a
            // failure returns false and keeps any previous texture of that type.
            try
            {
                _textures[type] = new Texture(uri, expectAbsoluteUri, type);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the texture of the given type, using a bitmap.
        /// </summary>
        /// <param name="type">The type of the texture</param>
        /// <param name="bitmap">The bitmap</param>
        public void SetTexture(TextureType type, Bitmap bitmap)
        {
            // Stores the bitmap reference without copying it. The texture gets a fresh GUID as its
            // Id, which TextureUrlOrImageId later writes out.
            _textures[type] = new Texture(bitmap, type);
        }

        /// <summary>
        /// Removes the texture of the given type, regardless if a texture of this type was already set previously.
        /// </summary>
        /// <param name="type">The type of the texture to remove</param>
        protected void RemoveTexture(TextureType type)
        {
            // Does nothing when no texture of that type exists.
            if (_textures.ContainsKey(type))
            {
                _textures.Remove(type);
            }
        }

        /// <summary>
        /// Checks presence by type only, not whether the texture has a usable URI or bitmap.
        /// </summary>
        public bool HasTexture(TextureType type)
        {
            return _textures.ContainsKey(type);
        }

        /// <summary>
        /// Returns the URL of the texture of the given type or the texture's ID if no URL was specified.
        /// If no texture of the given type is part of the material, null is returned.
        /// </summary>
        /// <param name="type">The type of the texture</param>
        /// <returns></returns>
        protected string TextureUrlOrImageId(TextureType type)
        {
            // A URI texture yields its URI string, and a bitmap texture yields its generated Id. A
            // missing texture yields null, which the JSON writers then omit.
            var image = GetTexture(type);
            if (image == null)
                return null;
            if (image.Uri != null)
                return image.Uri.ToString();
            return image.Id;
        }

        #endregion Protected methods

        #region IJsonSerializable implementation

        /// <summary>
        /// Merges into the current state. Each key is optional and is read only when its token has
        /// the expected JSON type; otherwise the existing value stays. Call it on a freshly
        /// constructed material to get defaults for absent keys.
        /// </summary>
        public virtual void LoadFromElviDexJObject(JObject content)
        {
            //
            // Version
            //
            JToken version;
            if (content.TryGetValue("version", out version) && version.Type == JTokenType.String)
            {
                var versionAsString = (string)version;
                // Numeric and symbolic spellings are both accepted. Any other string, or a
                // non-string token, leaves Version unchanged.
                if (versionAsString == "1.0" ||
                    versionAsString == "V1")
                {
                    Version = MaterialVersion.V1;
                }
                else if (versionAsString == "2.0" ||
                    versionAsString == "V2")
                {
                    Version = MaterialVersion.V2;
                }
                else if (versionAsString == "glTF2.0" ||
                    versionAsString == "GLTF2")
                {
                    Version = MaterialVersion.GLTF2;
                }
            }

            //
            // Name
            //
            JToken name;
            if (content.TryGetValue("name", out name) && name.Type == JTokenType.String)
                Name = (string)name;

            //
            // Color
            //
            JToken color;
            int[] colorAsIntArray;
            if (content.TryGetValue("color", out color) && color.Type == JTokenType.Array)
            {
                colorAsIntArray = color.ToObject<int[]>();
                // The array is read as [R, G, B, A] and reordered for Color.FromArgb(alpha, red,
                // green, blue), so [255, 0, 0, 128] gives half-transparent red. Arrays with fewer
                // than four entries are ignored, and channel values outside 0 to 255 make FromArgb
                // throw.
                if (colorAsIntArray.Length > 3)
                    Color = Color.FromArgb(colorAsIntArray[3], colorAsIntArray[0], colorAsIntArray[1], colorAsIntArray[2]);
            }

            //
            // Bitmap Texture
            //
            JToken bitmaptexture;
            if (content.TryGetValue("bitmaptexture", out bitmaptexture) && bitmaptexture.Type == JTokenType.String)
            {
                var bitmaptextureAsString = bitmaptexture.ToString();
                // The SetTexture result is discarded, so an unusable URI keeps any earlier albedo
                // texture. The other texture keys below behave the same way.
                SetTexture(TextureType.Albedo, bitmaptextureAsString);
            }

            //
            // Metalness
            //
            JToken metalness;
            // JSON floats and integers such as 1 (as opposed to 1.0) are read. The same holds for
            // roughness, transparency and alphacutoff.
            if (content.TryGetValue("metalness", out metalness) && (metalness.Type == JTokenType.Float || metalness.Type == JTokenType.Integer))
                Metalness = metalness.ToObject<double>();

            //
            // MetalnessTexture
            //
            JToken metalnesstexture;
            if (content.TryGetValue("metalnesstexture", out metalnesstexture) && metalnesstexture.Type == JTokenType.String)
            {
                var metalnesstextureAsString = metalnesstexture.ToString();
                SetTexture(TextureType.Metalness, metalnesstextureAsString);
            }

            //
            // Roughness
            //
            JToken roughness;
            // Assigned through the protected setter, so unlike SetRoughness no 0 to 1 check
            // applies. Metalness, transparency and alphacutoff are loaded the same way.
            if (content.TryGetValue("roughness", out roughness) && (roughness.Type == JTokenType.Float || roughness.Type == JTokenType.Integer))
                Roughness = roughness.ToObject<double>();

            //
            // RoughnessTexture
            //
            JToken roughnesstexture;
            if (content.TryGetValue("roughnesstexture", out roughnesstexture) && roughnesstexture.Type == JTokenType.String)
            {
                var roughnesstextureAsString = roughnesstexture.ToString();
                SetTexture(TextureType.Roughness, roughnesstextureAsString);
            }

            //
            // BumpTexture
            //
            JToken bumptexture;
            if (content.TryGetValue("bumptexture", out bumptexture) && bumptexture.Type == JTokenType.String)
            {
                var bumptextureAsString = bumptexture.ToString();
                SetTexture(TextureType.Height, bumptextureAsString);
            }

            //
            // NormalTexture
            //
            JToken normaltexture;
            if (content.TryGetValue("normaltexture", out normaltexture) && normaltexture.Type == JTokenType.String)
            {
                var normaltextureAsString = normaltexture.ToString();
                SetTexture(TextureType.Normal, normaltextureAsString);
            }

            //
            // Transparency
            //
            JToken transparency;
            if (content.TryGetValue("transparency", out transparency) && (transparency.Type == JTokenType.Float || transparency.Type == JTokenType.Integer))
                Transparency = transparency.ToObject<double>();

            //
            // TransparencyTexture
            //
            JToken transparencytexture;
            if (content.TryGetValue("transparencytexture", out transparencytexture) && transparencytexture.Type == JTokenType.String)
            {
                var transparencytextureAsString = transparencytexture.ToString();
                SetTexture(TextureType.Transparency, transparencytextureAsString);
            }

            //
            // MaterialPreset
            //
            JToken materialPreset;
            if (content.TryGetValue("materialpreset", out materialPreset) && materialPreset.Type == JTokenType.Integer)
            {
                var materialPresetAsInt = materialPreset.ToObject<Int32>();
                // Presets outside 1 to 9999 are replaced by 1, not clamped, so both 0 and 12000
                // become 1. The Type setter then splits the value into family and kind.
                var validValue = ((materialPresetAsInt >= 1) & (materialPresetAsInt <= 9999)) ? materialPresetAsInt : 1;
                Type = validValue;
            }

            //
            // Emissive
            //
            JToken emissive;
            int[] emissiveAsIntArray;
            if (content.TryGetValue("emissive", out emissive) && emissive.Type == JTokenType.Array)
            {
                emissiveAsIntArray = emissive.ToObject<int[]>();
                // Same [R, G, B, A] reading and four-entry minimum as the color key.
                if (emissiveAsIntArray.Length > 3)
                    Emissive = Color.FromArgb(emissiveAsIntArray[3], emissiveAsIntArray[0], emissiveAsIntArray[1], emissiveAsIntArray[2]);
            }

            //
            // EmissiveTexture
            //
            JToken emissivetexture;
            if (content.TryGetValue("emissivetexture", out emissivetexture) && emissivetexture.Type == JTokenType.String)
            {
                var emissivetextureAsString = emissivetexture.ToString();
                SetTexture(TextureType.Emissive, emissivetextureAsString);
            }

            //
            // AlphaMode
            //
            JToken alphaMode;
            MaterialAlphaMode alphaModeValue;
            // Enum.TryParse ignores case here, so "opaque" matches like "OPAQUE". An unparsable
            // string leaves AlphaMode unchanged.
            if (content.TryGetValue("alphamode", out alphaMode) && alphaMode.Type == JTokenType.String && Enum.TryParse(alphaMode.ToString(), true, out alphaModeValue))
            {
                AlphaMode = alphaModeValue;
            }

            //
            // AlphaCutoff
            //
            JToken alphaCutoff;
            if (content.TryGetValue("alphacutoff", out alphaCutoff) && (alphaCutoff.Type == JTokenType.Float || alphaCutoff.Type == JTokenType.Integer))
                AlphaCutoff = alphaCutoff.ToObject<double>();

            //
            // doubleSided
            //
            JToken doublesided;
            // Only a JSON boolean is accepted. A string such as "true" is ignored.
            if (content.TryGetValue("doublesided", out doublesided) && doublesided.Type == JTokenType.Boolean)
            {
                DoubleSided = doublesided.ToObject<bool>();
            }
        }

        /// <summary>
        /// Colors are written as [R, G, B, A], the order LoadFromElviDexJObject reads back. Texture
        /// entries that come out null are dropped by NullValueHandling.Ignore.
        /// </summary>
        public virtual JObject ToElviDexJObject(bool viewer2compat)
        {
            // The glTF 2.0 shape includes emissive, alpha and double-sided data but no roughness,
            // bump or transparency fields. Its "glTF2.0" label maps back to GLTF2 on loading.
            if (Version == MaterialVersion.GLTF2 && !viewer2compat)
            {
                // we don't need to demand that all values are included so we can safely ignore nulls.
                return
                    JObject.FromObject(
                    new
                    {
                        version = "glTF2.0",
                        name = Name,
                        color = new int[] { Color.R, Color.G, Color.B, Color.A },
                        bitmaptexture = TextureUrlOrImageId(TextureType.Albedo),
                        metalness = Metalness,
                        metalnesstexture = TextureUrlOrImageId(TextureType.Metalness),
                        roughness = Roughness,
                        normaltexture = TextureUrlOrImageId(TextureType.Normal),
                        emissive = new int[] { Emissive.R, Emissive.G, Emissive.B, Emissive.A },
                        emissivetexture = TextureUrlOrImageId(TextureType.Emissive),
                        alphamode = AlphaMode.ToString(),
                        alphacutoff = AlphaCutoff,
                        doublesided = DoubleSided
                    },
                        new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
            }
            // Reached by V2, or by GLTF2 when viewer2compat is true. GLTF2 materials are then
            // labelled "2.0", and their emissive, alpha and double-sided values are left out.
            if (Version == MaterialVersion.V2 || Version == MaterialVersion.GLTF2)
            {
                // we don't need to demand that all values are included so we can safely ignore nulls.
                return
                    JObject.FromObject(
                    new
                    {
                        version = "2.0",
                        name = Name,
                        color = new int[] { Color.R, Color.G, Color.B, Color.A },
                        bitmaptexture = TextureUrlOrImageId(TextureType.Albedo),
                        metalness = Metalness,
                        metalnesstexture = TextureUrlOrImageId(TextureType.Metalness),
                        roughness = Roughness,
                        roughnesstexture = TextureUrlOrImageId(TextureType.Roughness),
                        bumptexture = TextureUrlOrImageId(TextureType.Height),
                        normaltexture = TextureUrlOrImageId(TextureType.Normal),
                        transparency = Transparency,
                        transparencytexture = TextureUrlOrImageId(TextureType.Transparency)
                    },
                        new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
            }

            // we don't need to demand that all values are included so we can safely ignore nulls.
            var materialType = (Type >= 1 && Type <= 9999) ? Type : 1;
            // The 1.0 shape carries only name, preset, albedo and bump textures and color. The
            // preset uses the same 1 to 9999 fallback to 1 as loading.
            return
                JObject.FromObject(
                new
                {
                    version = "1.0",
                    name = Name,
                    materialpreset = materialType,
                    bitmaptexture = TextureUrlOrImageId(TextureType.Albedo),
                    bumptexture = TextureUrlOrImageId(TextureType.Height),
                    color = new int[] { Color.R, Color.G, Color.B, Color.A },
                },
                    new JsonSerializer { NullValueHandling = NullValueHandling.Ignore });
        }

        #endregion IJsonSerializable implementation

        #region Overrides
        /// <summary>
        /// Retrieves a string describing this material.
        /// </summary>
        /// <returns>A string describing this material.</returns>
        public override string ToString()
        {
            // Uses the albedo URI when a texture with a valid URI exists; bitmap textures have no
            // URI and fall back to color. The default material prints "SdMaterial
            // (Color=(211,211,211))", and a non-empty Name is appended.
            string msg;
            if (Textures != null && HasTexture(TextureType.Albedo) && GetTexture(TextureType.Albedo).HasValidUri)
            {
                msg = $"Texture={GetTexture(TextureType.Albedo).Uri}";
            }
            else
            {
                msg = $"Color=({Color.R},{Color.G},{Color.B})";
            }
            if (!(Name is null || String.Empty.Equals(Name)))
            {
                msg += ", Name=" + Name;
            }
            return "SdMaterial (" + msg + ")";
        }
        #endregion Overrides

        #region Fields
        /// <summary>
        /// Holds at most one texture per TextureType. Reset and the copy constructor each replace
        /// it with a new dictionary.
        /// </summary>
        private Dictionary<TextureType, ITexture> _textures;
        #endregion Fields

        #region IPhongMaterial implementation

        /// <summary>
        /// Fixed Phong values: only the diffuse term follows Color, and IsPhongMaterial reports
        /// false. Subclasses can override each one.
        /// </summary>
        public virtual Color PhongAmbient { get { return Color.Black; } }
        public virtual Color PhongDiffuse { get { return Color; } }
        public virtual Color PhongEmission { get { return Color.Black; } }
        public virtual Color PhongSpecular { get { return Color.Black; } }
        public virtual Double PhongShininess { get { return 0; } }
        public virtual Boolean IsPhongMaterial { get { return false; } }

        #endregion IPhongMaterial implementation
    }
}
