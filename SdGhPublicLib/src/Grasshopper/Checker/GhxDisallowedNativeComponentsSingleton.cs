/*
 * Supplies a fixed set of native Grasshopper components that are disallowed. Each entry is created
 * through the injected factory from a component GUID, a display name, a second GUID and a flag.
 * The class keeps no state besides the factory reference, and it exposes the entries only through
 * the one read-only property.
 */
using System.Collections.Generic;
using Grasshopper.Kernel.Special;
using SdGhPublicInterfaces;

namespace ElviDex.Public.Grasshopper.Checker
{

  /// <summary>
  /// Dependency injection singleton
  /// </summary>
  public class GhxDisallowedNativeComponentsSingleton : IGhxDisallowedNativeComponents
  {
    /// <summary>
    /// Must be set before DisallowedNativeComponents is read, since every list entry is built
    /// through this factory.
    /// </summary>
    public IGhxDisallowedComponentTypedFactory DisallowedComponentFactory { private get; set; }

    /// <summary>
    /// Each read builds a fresh list and calls the factory once per entry, so callers may change
    /// the result without affecting later reads.
    /// </summary>
    public IEnumerable<IGhxDisallowedComponent> DisallowedNativeComponents
    {
      // The list always holds twenty entries in a fixed order. The third argument is Guid.Empty
      // for every entry except the final Python Script one, which passes a second parsed GUID. The
      // fourth argument is true for the seven script entries and false for the other thirteen. All
      // GUID strings are parsed, and the factory is called, inside the getter on every read. So a
      // failure from the factory or from Guid.Parse shows up when the property is read, not when
      // the factory is injected. Adding a component means adding one factory call here with its
      // own GUID.
      get
      {
        // Entries are matched by the GUID in the first argument, not by name; the same name may
        // appear under several GUIDs, as with "C# Script" and "VB Script", and each GUID needs its
        // own entry.
        return new List<IGhxDisallowedComponent>()
        {
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("5a2b0735-ba98-4b7d-a7d3-c1dfc04475ad"),
            "Timer",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("401aa475-997a-4139-991d-f980ffdcf908"),
            "Data recorder",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("65283518-ad00-49d3-87fb-f76823ebb162"),
            "Data Dam",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("e6dd2904-14bc-455b-8376-948bf2e3a7bc"),
            "Galapagos",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("a9a8ebd2-fff5-4c44-a8f5-739736d129ba"),
            "C# Script",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("f5e3456b-dcfc-4faa-ac4e-7804cb75ee6d"),
            "C# Script",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("88c3f2b5-27f7-48a2-9528-1397fad62b93"),
            "DotNET C# Script (LEGACY)",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("079bd9bd-54a0-41d4-98af-db999015f63d"),
            "VB Script",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("1e9e08fc-c31e-49eb-a36c-90de5e62e5f5"),
            "VB Script",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("fb6aba99-fead-4e42-b5d8-c6de5ff90ea6"),
            "DotNET VB Script (LEGACY)",
            System.Guid.Empty,
            true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("b8a66384-fc66-4574-a8a9-ad18e610d623"),
            "Import Coordinates",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("383929c0-6515-4899-8b4b-3bd0d0b32471"),
            "Import PDB",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("6587fcbf-e3cf-480a-b2f5-641794474194"),
            "Read File",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("f055c5d7-5d97-4964-90c7-8e9eee9a8a39"),
            "Import 3DM",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("c2c0c6cf-f362-4047-a159-21a72e7c272a"),
            "Import Image",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("aa538b89-3df8-436f-9ae4-bc44525984de"),
            "Import SHP",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("d8033e3f-8387-4ffc-ab99-929218e8c740"),
            "Data Input",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("dcd23728-8e0e-4241-94b3-7cc3985031dd"),
            "Data Output",
            System.Guid.Empty,
            false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("f91778ca-2700-42fc-8ee6-74049a2292b5"),
            "Geometry Cache",
            System.Guid.Empty,
            false),

          DisallowedComponentFactory.CreateGhxDisallowedComponent(
            System.Guid.Parse("410755b1-224a-4c1e-a407-bf32fb45ea7e"), 
            "Python Script", 
            System.Guid.Parse("16cf80bc-9018-cbdb-2238-976eb17fd30d"),
            true)

        };
      }
    }
  }
}
