/*
 * Declares the contracts that describe a model document: its tolerance settings and its input and
 * output parameters. Each parameter carries a type code, identity Guids, a name, a structure
 * string and a settings dictionary. A document payload is created from a tolerance settings
 * factory and then filled through its Add methods and SetTolerance.
 */
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Model
{
    /// <summary>
    /// Parameter type codes; "s" and the name give the s-type name of the parameter.
    /// </summary>
    public enum ParamTypeCodes
    {
        /// <summary>
        /// The numbers are set explicitly, so reordering members leaves the codes unchanged. The
        /// 100s hold plain values, the 200s geometric types, and the 300s general geometry, reports
        /// and instance references. Unknown is 0, the default value of the enum.
        /// </summary>
        Unknown = 0,
        Bool = 101,
        Integer = 104,
        Number = 105,
        String = 106,
        Time = 116,
        Color = 117,
        Domain = 118,
        Domain2D = 119,
        Bitmap = 120,
        Point = 201,
        Vector = 202,
        Line = 203,
        Curve = 204,
        Circle = 205,
        Plane = 206,
        Rectangle = 207,
        Box = 208,
        Surface = 209,
        Brep = 210,
        Mesh = 211,
        Subdiv = 212,
        Geometry = 300,
        Report = 301,
        InstanceReference = 302
    }

    public interface IModelToleranceSettings
    {
        double AbsoluteTolerance { get; }
        double RelativeTolerance { get; }
        double AngleToleranceDegrees { get; }
        int UnitSystem { get; }
        int DistanceDisplayPrecision { get; }
        bool IsValid { get; }
    }

    /// <summary>
    /// Typed factory: the parameter names match those of the ModelToleranceSettings constructor.
    /// </summary>
    public interface IModelToleranceSettingsTypedFactory
    {
        IModelToleranceSettings CreateDefault();
        IModelToleranceSettings Create(double absoluteTolerance, double relativeTolerance, double angleToleranceDegrees, int unitSystem, int distanceDisplayPrecision);
    }

    public interface ISdParameterRepresentation
    {
        Dictionary<string, object> Settings { get; set; }
        Guid Guid { get; set; }
        Guid ParamGroupGuid { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        ParamTypeCodes TypeCode { get; set; }
        /// <summary>
        /// ParamUiIndex and Structure are not settable through this interface; they come in through
        /// the factory's Create.
        /// </summary>
        int ParamUiIndex { get; }
        string Structure { get; }
        string GetSTypeName();
        string GetSdtfTypeHint();
    }

    public interface ISdParameterRepresentationFactory
    {
        ISdParameterRepresentation Create(Guid guid, Guid paramGroupGuid, string name, string description, ParamTypeCodes typeCode, string structure, Dictionary<string, object> settings, int paramUiIndex);
    }

    public interface IDocumentPayload
    {
        bool IsLegacy { get; }
        string DocumentName { get; set; }
        string AppName { get; set; }
        string Description { get; set; }
        /// <summary>
        /// The lists are exposed without setters. AddInputParameter and AddOutputParameter return a
        /// bool, unlike the bulk Add methods.
        /// </summary>
        List<ISdParameterRepresentation> InputParameters { get; }
        List<ISdParameterRepresentation> OutputParameters { get; }
        IModelToleranceSettings ToleranceSettings { get; }
        void SetTolerance(IModelToleranceSettings tolerance);
        bool AddInputParameter(ISdParameterRepresentation rep);
        void AddInputParameters(List<ISdParameterRepresentation> reps);
        bool AddOutputParameter(ISdParameterRepresentation rep);
        void AddOutputParameters(List<ISdParameterRepresentation> reps);
    }

    /// <summary>
    /// Typed factory: the parameter is named as in the DocumentPayload constructor.
    /// </summary>
    public interface IDocumentPayloadTypedFactory
    {
        IDocumentPayload Create(IModelToleranceSettingsTypedFactory factory);
    }
}
