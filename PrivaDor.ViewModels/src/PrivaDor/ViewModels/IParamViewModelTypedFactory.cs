/*
 * Declares one creation method per kind of parameter view model, and each returns that view
 * model's interface. The container builds the matching class and matches the arguments to
 * constructor parameters by name, not by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;
using ElviDex.Public.SdDtf.CustomTypes;
using Rhino.Geometry;
using TalviRix;

namespace PrivaDor.ViewModels
{
    /// <summary>
    /// Builds the parameter view models (the container makes it a typed factory: the return type
    /// picks the class, the arguments match its constructor parameters by name).
    /// </summary>
    public interface IParamViewModelTypedFactory
    {
        /// <summary>
        /// This overload omits min, max and rhDefval, which are the three arguments
        /// IntegerInputParamViewModel declares default values for.
        /// </summary>
        IIntegerInputParamViewModel CreateIntegerInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int value);

        /// <summary>
        /// Here min and max come before value, unlike in the constructor. Matching by name makes
        /// the order harmless.
        /// </summary>
        IIntegerInputParamViewModel CreateIntegerInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int min, int max, int value, string rhDefval);

        INumberInputParamViewModel CreateNumberInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double value);

        /// <summary>
        /// The arguments value, max, decimalPlaces and min are in their own order; only their names
        /// must match the target constructor.
        /// </summary>
        INumberInputParamViewModel CreateNumberInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double value, double max, int decimalPlaces, double min, string rhDefval);

        ISliderParamViewModel CreateSliderParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, ParamTypeFamily typeFamily, double min, double max, double step, double value);

        /// <summary>
        /// There is no rhDefval here, because BooleanParamViewModel passes null as its default
        /// asset id.
        /// </summary>
        IBooleanParamViewModel CreateBooleanParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, bool value);

        ITextInputParamViewModel CreateTextInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int maxLength, string value);

        ITextInputParamViewModel CreateTextInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int maxLength, string value, string rhDefval);

        IValueListParamViewModel CreateValueListParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, List<SdValueListItem> items, int uiOrder, ParamTypeFamily typeFamily, int value);

        /// <summary>
        /// Neither structure nor value is taken. The check list fixes its structure as Item and
        /// derives its value from the items' flags.
        /// </summary>
        ICheckListParamViewModel CreateCheckListParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, List<SdCheckListItem> items, int uiOrder, ParamTypeFamily typeFamily);

        IColorInputParamViewModel CreateColorInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, Color value);

        ITimeInputParamViewModel CreateTimeInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, DateTime value);

        /// <summary>
        /// min, max and interval are stored beside the Interval value, and nothing here keeps the
        /// value inside them.
        /// </summary>
        IDomainInputParamViewModel CreateDomainInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double min, double max, double interval, Interval value);

        /// <summary>
        /// The value is typed ISdTfInterval2 here, while the constructor takes object and casts it
        /// back with as.
        /// </summary>
        IDomain2DInputParamViewModel CreateDomain2DInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double uMin, double uMax, double vMin, double vMax, double interval, ISdTfInterval2 value);

        /// <summary>
        /// The view model keeps getBitmap and calls it each time its load command runs, not at
        /// creation.
        /// </summary>
        IImageInputParamViewModel CreateImageInputParam(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, Func<Bitmap> getBitmap, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, string fileFilter, int maxSize, Bitmap value, string rhDefval);

        /// <summary>
        /// typeCode picks the host geometry type that the select and bake commands use. The
        /// constructor copies value into a list.
        /// </summary>
        IGeometryInputParamViewModel CreateGeometryInputParam(ParamTypeCodes typeCode, Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, string hint, IEnumerable<IHyperObject> value, string rhDefval);
    }
}
