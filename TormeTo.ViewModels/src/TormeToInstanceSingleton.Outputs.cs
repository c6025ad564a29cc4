/*
 * Maps one output chunk of a geometry backend response to a read-only parameter view model, chosen
 * by the chunk's type hint. Every control gets the same leading settings: ids parsed from strings,
 * disabled display, item structure, the sdTF family and order zero. Only the factory method and
 * its trailing start values differ. Geometry hints go to the default branch, where
 * GeometryTypeCode turns them into a type code.
 */
using System;
using System.Drawing;
using PrivaDor.ViewModels;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.Public.Model;
using Rhino.Geometry;
using TalviRix;

namespace TormeTo.ViewModels
{
    public partial class TormeToInstanceSingleton
    {
        #region Parsing outputs

        /// <summary>
        /// Picks the control of one output chunk from its type hint. Outputs are shown, not edited,
        /// and are filled from the sdTF chunk with this chunk's id after a compute. Returns null for
        /// an unknown hint, which gets no control.
        /// </summary>
        public IBaseParamViewModel ParseOutputChunkFallback(GeometryBackendOutputChunkDto chunk, string outputId)
        {
            // The permanent id comes from the chunk and the temporary one from outputId.
            // Guid.Parse throws FormatException if either is malformed, and nothing here catches
            // it.
            Guid idPerm = Guid.Parse(chunk.Id);
            Guid idTemp = Guid.Parse(outputId);
            string name = chunk.Name;
            // A missing tooltip becomes empty text, while the name is passed on as it is.
            string tooltip = chunk.Tooltip ?? "";
            SdParamDisplayMode displayMode = SdParamDisplayMode.Disabled;
            // Renumbered after all outputs are parsed.
            int uiOrder = 0;
            SdStructure structure = SdStructure.Item;
            ParamTypeFamily typeFamily = ParamTypeFamily.SdtfParam;

            switch (chunk.TypeHint)
            {
                case OutputChunkTypehintEnum.String:
                    // The arguments after the type family are each control's own settings and
                    // start values, all neutral: empty text, false, zero, or a default date or
                    // colour.
                    return ParamViewModelFactory.CreateTextInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, int.MaxValue, "");
                case OutputChunkTypehintEnum.Bool:
                    return ParamViewModelFactory.CreateBooleanParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, false);
                case OutputChunkTypehintEnum.Int32:
                    return ParamViewModelFactory.CreateIntegerInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 0);
                case OutputChunkTypehintEnum.Double:
                    return ParamViewModelFactory.CreateNumberInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 0d);
                case OutputChunkTypehintEnum.Datetime:
                    return ParamViewModelFactory.CreateTimeInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, default(DateTime));
                case OutputChunkTypehintEnum.Color:
                    return ParamViewModelFactory.CreateColorInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, default(Color));
                case OutputChunkTypehintEnum.Domain:
                    return ParamViewModelFactory.CreateDomainInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 0, 0, 0, default(Interval));
                case OutputChunkTypehintEnum.Domain2D:
                    // The 2-D domain is the one domain whose start value is null rather than a
                    // default struct.
                    return ParamViewModelFactory.CreateDomain2DInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 0, 0, 0, 0, 0, null);
                case OutputChunkTypehintEnum.Image:
                    // The image control is the only one that gets a callback, GetBitmap, and it is
                    // given a file filter of "*.png".
                    return ParamViewModelFactory.CreateImageInputParam(idPerm, idTemp, name, tooltip, displayMode, GetBitmap, uiOrder, structure, typeFamily, "*.png", int.MaxValue, null, "");
                // Unknown returns before the default branch, so it never reaches GeometryTypeCode.
                case OutputChunkTypehintEnum.Unknown:
                    return null;
                default:
                    // The geometry hints, each shown as the geometry of its type.
                    return ParamViewModelFactory.CreateGeometryInputParam(GeometryTypeCode(chunk.TypeHint), idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, "");
            }
        }

        /// <summary>
        /// Maps each listed geometry hint to its own code, and any other hint gives Subdiv. Its
        /// only shown caller passes only hints that none of the earlier cases matched.
        /// </summary>
        private static ParamTypeCodes GeometryTypeCode(OutputChunkTypehintEnum hint)
        {
            switch (hint)
            {
                case OutputChunkTypehintEnum.Point3d: return ParamTypeCodes.Point;
                case OutputChunkTypehintEnum.Vector3d: return ParamTypeCodes.Vector;
                case OutputChunkTypehintEnum.Line: return ParamTypeCodes.Line;
                case OutputChunkTypehintEnum.Curve: return ParamTypeCodes.Curve;
                case OutputChunkTypehintEnum.Circle: return ParamTypeCodes.Circle;
                case OutputChunkTypehintEnum.Plane: return ParamTypeCodes.Plane;
                case OutputChunkTypehintEnum.Rectangle: return ParamTypeCodes.Rectangle;
                case OutputChunkTypehintEnum.Box: return ParamTypeCodes.Box;
                case OutputChunkTypehintEnum.Surface: return ParamTypeCodes.Surface;
                case OutputChunkTypehintEnum.Brep: return ParamTypeCodes.Brep;
                case OutputChunkTypehintEnum.Mesh: return ParamTypeCodes.Mesh;
                default: return ParamTypeCodes.Subdiv;
            }
        }

        #endregion
    }
}
