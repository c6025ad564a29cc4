/*
 * Describes Grasshopper components by id, name and library id, and marks some as disallowed with a
 * reason and a script-component flag. It also declares a source of disallowed native components
 * and a factory that builds entries from id, name, library and script flag.
 */
using System;
using System.Collections.Generic;
using ElviDex.Public.Grasshopper.Checker;

namespace ElviDex.Public.Grasshopper.Checker
{
  public interface IGhxComponent : IEquatable<IGhxComponent>
  {
    Guid Id { get; }
    string Name { get; }
    Guid Lib { get; }
  }

  public interface IGhxDisallowedComponent : IGhxComponent
  {
    bool IsScriptComponent { get; }
    string Reason { get; }
  }

  public interface IGhxDisallowedNativeComponents
  {
    IEnumerable<IGhxDisallowedComponent> DisallowedNativeComponents { get; }
  }
}

namespace SdGhPublicInterfaces
{
  /// <summary>
  /// Creates disallowed-component entries; the parameter names equal the constructor's.
  /// </summary>
  public interface IGhxDisallowedComponentTypedFactory
  {
    IGhxDisallowedComponent CreateGhxDisallowedComponent(Guid _id, string _name, Guid _lib, bool _bIsScriptComponent);
  }
}
