using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Model
{
    /// <summary>
    /// Provides a subset of all necessary information to later recreate a
    /// Grasshopper Document. The information is sufficient to allow for type
    /// conversion before setting it by get/set calls to the Grasshopper Document.
    /// </summary>
    public class DocumentPayload : IDocumentPayload
    {
        #region Constructor

        public IModelToleranceSettingsTypedFactory ToleranceFactory { private get; set; }

        /// <summary>
        /// A payload with no exposed inputs and no outputs counts as legacy.
        /// </summary>
        public bool IsLegacy
        {
            get
            {
                return InputParameters.Count == 0 && OutputParameters.Count == 0;
            }
        }

        public string DocumentName { get; set; }

        public string AppName { get; set; }

        public string Description { get; set; }

        public List<ISdParameterRepresentation> InputParameters { get; private set; }

        public List<ISdParameterRepresentation> OutputParameters { get; private set; }

        public IModelToleranceSettings ToleranceSettings { get; private set; }

        /// <summary>
        /// The factory must be non-null; it supplies the default tolerance settings at once.
        /// </summary>
        public DocumentPayload(IModelToleranceSettingsTypedFactory factory)
        {
            ToleranceFactory = factory;
            InputParameters = new List<ISdParameterRepresentation>();
            OutputParameters = new List<ISdParameterRepresentation>();
            ToleranceSettings = ToleranceFactory.CreateDefault();
        }

        #endregion Constructor

        #region Methods


        /// <summary>
        /// Replaces the settings as given, with no validity check.
        /// </summary>
        public void SetTolerance(IModelToleranceSettings tolerance)
        {
            ToleranceSettings = tolerance;
        }

        /// <summary>
        /// Adds a SdParameterRepresentation to the list of exposed input parameters.
        /// </summary>
        public bool AddInputParameter(ISdParameterRepresentation rep)
        {
            // Parameters are unique by Guid; a second one with the same Guid is ignored and false
            // is returned.
            if (InputParameters.Where(p => p.Guid == rep.Guid).Count() == 0)
            {
                InputParameters.Add(rep);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds SdParameterRepresentation objects to the list of the list of exposed input parameters.
        /// </summary>
        public void AddInputParameters(List<ISdParameterRepresentation> reps)
        {
            // A null list is a no-op; duplicates inside it are skipped one by one.
            if (reps == null)
                return;
            reps.ForEach(r => AddInputParameter(r));
        }

        /// <summary>
        /// Adds SdParameterRepresentation objects to the list of the list of exposed output parameters.
        /// </summary>
        public void AddOutputParameters(List<ISdParameterRepresentation> reps)
        {
            if (reps == null)
                return;
            reps.ForEach(r => AddOutputParameter(r));
        }

        /// <summary>
        /// Adds a SdParameterRepresentation to the list of exposed output parameters.
        /// </summary>
        public bool AddOutputParameter(ISdParameterRepresentation rep)
        {
            // Same Guid rule as for inputs, but inputs and outputs are checked separately.
            if (OutputParameters.Where(p => p.Guid == rep.Guid).Count() == 0)
            {
                OutputParameters.Add(rep);
                return true;
            }
            return false;
        }
        #endregion Methods
    }
}
