/*
 * Builds a document payload from a Grasshopper definition in a single pass over its objects.
 * Objects that implement the serializable input or output interfaces add their parameters. The
 * first ElviDex database parameter supplies the app name, description, document name and tolerance
 * settings. Both factory properties must be assigned before the call, and their getters are
 * private, so only this class reads them.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using System.Linq;

namespace ElviDex.Public.Grasshopper
{
    public class GhInputParsing : IGhInputParsing
    {
        #region --------------------------------------------------------- Properties ---------------------------------------------------------

        public IDocumentPayloadTypedFactory DocumentPayloadFactory { private get; set; }

        public IModelToleranceSettingsTypedFactory ToleranceFactory { private get; set; }

        #endregion

        #region ----------------------------------------------- ReadGrasshopperDocumentMetadata ----------------------------------------------

        /// <summary>
        /// Convert grasshopper document into a IDocumentPayload
        /// </summary>
        /// <param name="doc">Grasshopper definition</param>
        /// <returns>DocumentPayload</returns>
        public IDocumentPayload ReadGrasshopperDocumentMetadata(GH_Document doc)
        {
            IDocumentPayload res = DocumentPayloadFactory.Create(ToleranceFactory);
            ElviDexDataframeParam databaseParameter = null;

            foreach (var obj in doc.Objects)
            {
                // Matching is by type-name suffix, so a type from another assembly with the same
                // name also takes the else branch. The cast below then yields null and the loop
                // moves on, leaving databaseParameter null so a later candidate can still be
                // picked.
                if (!obj.GetType().Name.EndsWith(typeof(ElviDexDataframeParam).Name))
                {
                    // Input is tested first, so an object implementing both interfaces contributes
                    // only input parameters.
                    if (obj is IGhSerializableInputInterface inputObj)
                        res.AddInputParameters(inputObj.GetSdParameters());
                    else if (obj is IGhSerializableOutputInterface outputObj)
                        res.AddOutputParameters(outputObj.GetSdParameters());
                }
                else if (databaseParameter == null)
                {
                    databaseParameter = obj as ElviDexDataframeParam;
                    if (databaseParameter == null) continue;

                    // Only the first persistent value is read. If the parameter has none,
                    // databaseParameter is already set, so later database parameters are ignored
                    // and the payload keeps its factory defaults.
                    var db = databaseParameter.PersistentData.ToList().FirstOrDefault();
                    if (db == null) continue;
                    var tol = ToleranceFactory.Create(db.Value.AbsoluteTolerance, db.Value.RelativeTolerance, db.Value.AngleTolerance, db.Value.UnitSystem, 1);
                    res.SetTolerance(tol);
                    res.AppName = db.Value.AppName;
                    res.Description = db.Value.AppDescription;
                    res.DocumentName = db.Value.DocumentName;
                }
            }

            return res;
        }

        #endregion
    }
}
