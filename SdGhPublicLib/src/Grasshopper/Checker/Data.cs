/*
 * Describes a component found in a GHX file by an id, a name and a library id, with equality and
 * hash codes built from those three values. The subclass adds a script-component flag and an
 * optional reason text. Its equality matches only other disallowed components and compares the
 * flag but never the reason.
 */
using System;
using System.Linq;

namespace ElviDex.Public.Grasshopper.Checker
{
    /// <summary>
    /// Standard implementation for a component from a GHX file
    /// </summary>
    public class GhxComponent : IGhxComponent
    {
        public GhxComponent( Guid _id, string _name, Guid _lib )
        {
            this.Id = _id;
            // A null name is stored as an empty string, so Equals and GetHashCode can call Name's
            // methods without a null check.
            this.Name = _name == null ? "" : _name;
            this.Lib = _lib;
        }

        /// <inheritdoc></inheritdoc>
        public Guid Id { get; private set; }

        /// <inheritdoc></inheritdoc>
        public string Name { get; private set; }

        /// <inheritdoc></inheritdoc>
        public Guid Lib { get; private set; }

        /// <inheritdoc></inheritdoc>
        public virtual bool Equals( IGhxComponent other )
        {
            if( this.Id != other.Id )
                return false;
            // string.Equals(string) compares ordinally and is case-sensitive, so "Curve" and
            // "curve" make the two components unequal.
            if( !this.Name.Equals( other.Name ) )
                return false;
            if( this.Lib != other.Lib )
                return false;

            return true;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // The unchecked block lets the multiply-and-add wrap on overflow instead of throwing.
            // The value starts at 17, then each field folds in as hash*23+fieldHash, in the order
            // Id, Name, Lib.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + this.Id.GetHashCode();
                hash = hash * 23 + this.Name.GetHashCode();
                hash = hash * 23 + this.Lib.GetHashCode();
                return hash;
            }
        }
    }

    /// <summary>
    /// Standard implementation of a disallowed component from a GHX file
    /// </summary>
    public class GhxDisallowedComponent : GhxComponent, IGhxDisallowedComponent
    {
        /// <summary>
        /// This constructor leaves Reason null.
        /// </summary>
        public GhxDisallowedComponent( Guid _id, string _name, Guid _lib, bool _bIsScriptComponent )
            : base( _id, _name, _lib )
        {
            this.IsScriptComponent = _bIsScriptComponent;
        }

        public GhxDisallowedComponent( Guid _id, string _name, Guid _lib, bool _bIsScriptComponent, string _reason )
            : base( _id, _name, _lib )
        {
            this.IsScriptComponent = _bIsScriptComponent;
            this.Reason = _reason;
        }

        /// <inheritdoc></inheritdoc>
        public bool IsScriptComponent { get; private set; }

        /// <inheritdoc></inheritdoc>
        public string Reason { get; private set; }

        /// <inheritdoc></inheritdoc>
        public override bool Equals( IGhxComponent other )
        {
            // in this case we need to do casting, testing, etc...
            IGhxDisallowedComponent d = other as IGhxDisallowedComponent;
            // From this side, a plain GhxComponent never equals a disallowed one, even when the
            // id, name and lib match.
            if( d == null )
                return false;

            if( !base.Equals( other ) )
                return false;

            // Reason is deliberately left out, so two entries that differ only in their reason
            // text compare equal.
            if( !this.IsScriptComponent.Equals( d.IsScriptComponent ) )
                return false;

            return true;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // Like Equals, this leaves Reason out, so components that compare equal also hash
            // equal.
            return base.GetHashCode() * 23 + IsScriptComponent.GetHashCode();
        }
    }
}
