using Newtonsoft.Json.Converters;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    /// <summary>
    /// Converters named by the [JsonConverter] attributes on the enums of this namespace. They read
    /// and write the [EnumMember] strings; an unknown string, or null on a non-nullable use, throws.
    /// </summary>
    public class ExportTypeEnumConverter : StringEnumConverter { }

    public class ModelCleanupProcessTypeEnumConverter : StringEnumConverter { }

    public class ModelComputationStatusEnumConverter : StringEnumConverter { }

    public class ModelFileTypeEnumConverter : StringEnumConverter { }

    public class ModelStatusEnumConverter : StringEnumConverter { }

    public class ModelTrustEnumConverter : StringEnumConverter { }

    public class OutputChunkTypehintEnumConverter : StringEnumConverter { }

    public class ParameterStructureEnumConverter : StringEnumConverter { }

    public class ParameterTypeEnumConverter : StringEnumConverter { }

    public class ParameterVisualisationEnumConverter : StringEnumConverter { }
}
