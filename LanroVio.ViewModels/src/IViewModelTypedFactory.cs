using ElviDex.Common.Container;
using Grasshopper.Kernel;
using Rhino;
using TalviRix;

namespace LanroVio.ViewModels
{
    /// <summary>
    /// Builds one definition view model for each Grasshopper document.
    /// </summary>
    public interface IViewModelTypedFactory
    {
        /// <summary>
        ///     Creates a new instance of a DefinitionViewModel.
        /// </summary>
        /// <param name="document">Grasshopper document to load.</param>
        /// <returns>New instance of DefinitionViewModel.</returns>
        IDefinitionViewModel CreateDefinitionViewModel(IIocContainer container, GH_Document document);
    }

    /// <summary>
    /// Creates the small view models the editor needs, so the dataframe never constructs them
    /// itself.
    /// </summary>
    public interface IAppEditorViewModelTypedFactory
    {
        IRuntimeMessageViewModel CreateRuntimeMessageViewModel(ISdRuntimeMessage msg);

        /// <summary>
        ///     Creates a new unit system ViewModel.
        /// </summary>
        IUnitSystemViewModel CreateUnitSystemViewModel(UnitSystem system);

        /// <summary>
        ///     Creates the dataframe of a definition from the document's tolerances and units.
        /// </summary>
        ISdDefinitionDataframeViewModel CreateSdDefinitionDataframeViewModel(double absoluteTolerance, double relativeTolerance, double angleTolerance, UnitSystem unitSystem);
    }
}
