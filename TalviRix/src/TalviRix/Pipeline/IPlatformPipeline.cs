using ElviDex.Common.Attributes;
using System;
using System.Dynamic;

namespace TalviRix.Pipeline {
/// <summary>
/// Reads objects from the host application and bakes them back, per data context. Before calling
/// Get or Bake, check the matching IsTypeSupported method for that context.
/// </summary>
public interface IPlatformPipeline {
    /// <summary>
    /// Identifies the client this pipeline belongs to.
    /// </summary>
    string ClientId { get; }

    bool IsTypeSupportedForGet(IPlatformPipelineDataContext context);
    /// <summary>
    /// The context is optional here, so support can be asked for a type T alone.
    /// </summary>
    bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context = null);
    /// <summary>
    /// Returns data of any type as an untyped collection; callers can narrow it with TryCastTo.
    /// </summary>
    IPlatformPipelineDataCollectionUntyped Get(IPlatformPipelineDataContext context);
    IPlatformPipelineDataCollectionGeneric<T> Get<T>(IPlatformPipelineDataContext context = null);

    bool IsTypeSupportedForBake(IPlatformPipelineDataContext context);
    bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context = null);
    /// <summary>
    /// Writes the collection into the host document; the bool reports whether baking succeeded.
    /// </summary>
    bool Bake(IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context);
    bool Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null);

    /// <summary>
    /// Shows a message through the host; the bool reports whether it was printed.
    /// </summary>
    bool PrintMessage(string message);
}

/// <summary>
/// Carries useful information about how the data should be queried.
/// The fields will always have the satisfy a checked condition if set
/// eg: if it has valid structure it will have valid structure
/// </summary>
public interface IPlatformPipelineDataContext {
    /// <summary>
    /// The structure type
    /// </summary>
    SdStructure Structure { get; }

    /// <summary>
    /// The expected data type, null means anything is acceptable
    /// </summary>
    Type Type { get; }

    /// <summary>
    /// The requested data in the collections must include the specified (parsed) attribute set
    /// </summary>
    IAttributeInclusionSettings AttributeInclusion { get; }

    /// <summary>
    /// Filter the expected data collection based on a ParameterName:
    /// IoObject : GetName()
    /// SdParam : Name
    /// </summary>
    string ParameterName { get; }
    /// <summary>
    /// Filter the expected data collection based on a ParameterId:
    /// IoObject : GetOrMakeId()
    /// SdParam : ID
    /// </summary>
    string ParameterId { get; }
    /// <summary>
    /// Filter the expected data collection based on a ParameterType.
    /// Parameter type is specified in the original script parameter name,
    /// after the IO prefix (eg: 'In' or 'Out') and a number appended, the last part of the name: "(InTest_1: Mesh_1)",
    /// Current script prefixes:
    ///     IO_DecimalParam
    ///     IO_IntegerParam
    ///     IO_BooleanParam
    ///     IO_StringParam
    ///     IO_MeshParam
    ///     IO_BrepParam
    ///     IO_ColorParam
    ///     IO_FileParam
    ///     IO_TextParam
    ///     IO_StepParam
    ///     IO_StlParam
    ///     IO_PointParam
    ///     IO_ObjParam
    ///     IO_VectorParam
    ///     IO_PlaneParam
    ///     IO_ImageParam
    ///     IO_JSONParam
    ///     IO_SdMeshParam
    ///     IO_SdCurveParam
    ///     IO_SdMeshGroupParam
    ///     IO_SdCurveGroupParam
    ///     IO_SdLayeredCurveGroupParam
    /// </summary>
    string ParameterType { get; }


    /// <summary>
    /// Setting data that can be provided by the end user
    /// </summary>
    void SetString(string key, string value);

    /// <summary>
    /// Reading a data that can be provided by the end user
    /// </summary>
    string GetString(string key);
}

/// <summary>
/// Container for pipeline data.
/// </summary>
/// <typeparam name="T">The primary object type.</typeparam>
public interface IPlatformPipelineDataCollectionGeneric<T> : System.Collections.Generic.IEnumerable<IPlatformPipelineDataItemGeneric<T>> {
    /// <summary>
    /// Items can be enumerated the same way as the collection, since the collection is itself an
    /// IEnumerable of the same item type.
    /// </summary>
    System.Collections.Generic.IEnumerable<IPlatformPipelineDataItemGeneric<T>> Items { get; }

    /// <summary>
    /// Tells consumers whether to treat the items as a single item, a list or a tree.
    /// </summary>
    SdStructure Structure { get; }

    /// <summary>
    /// Stores each value with its attributes, so every item carries its own attribute set.
    /// </summary>
    void Add(T value, ISdObjectAttributes attributes);
}
/// <summary>
/// The untyped collection stores object values; TryCastTo gives a typed view and returns false when
/// the cast fails.
/// </summary>
public interface IPlatformPipelineDataCollectionUntyped : IPlatformPipelineDataCollectionGeneric<object> { 
    bool TryCastTo<T>(out IPlatformPipelineDataCollectionGeneric<T> typedCollection);
  }



/// <summary>
/// Wraps a single object and a collection of attributes.
/// </summary>
/// <typeparam name="T"></typeparam>
public interface IPlatformPipelineDataItemGeneric<T> : IHyperObject {
    /// <summary>
    /// The wrapped object; its attributes come from IHyperObject.
    /// </summary>
    T Value { get; }
}

public interface IPlatformPipelineDataItemUntyped : IPlatformPipelineDataItemGeneric<object>, IHyperObject {
    /// <summary>
    /// Returns false when the value cannot be treated as T, leaving typedItem unusable.
    /// </summary>
    bool TryCastTo<T>(out IPlatformPipelineDataItemGeneric<T> typedItem);
}

/// <summary>
/// Creates empty typed or untyped collections, e.g. to be filled with Add and passed to Bake.
/// </summary>
public interface IPlatformPipelineDataFactory {
    IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionGeneric<T>();
    IPlatformPipelineDataCollectionUntyped CreatePlatformPipelineDataCollectionUntyped();
}
}
