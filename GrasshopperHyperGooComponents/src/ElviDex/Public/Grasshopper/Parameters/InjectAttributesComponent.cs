/*
 * Takes an object and an optional SdObjectAttributesGoo and asks the shared HyperGooUtils on
 * GrasshopperHyperGooComponentsContainer to build an IHyperGoo from them. It outputs the result,
 * or raises an error when building fails. Before building, it warns when the incoming object
 * already has a non-empty user dictionary and records each such warning in WarningMessages. Vet
 * turns the warnings gathered during the current solution into a report through the vetting report
 * factory, so the report covers only the latest run.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents;
using GrasshopperHyperGooComponents.Properties;
using ElviDex.Common.Attributes;
using TalviRix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class InjectAttributesComponent : GH_Component, ISdVettableComponent
    {
        /// <summary>
        /// Both factories are resolved from the container in the constructor, and the public
        /// setters let other factories be supplied before solving.
        /// </summary>
        public ISdRuntimeMessageTypedFactory ErrorMessageFactory { private get; set; }
        public ISdVettingReportTypedFactory ReportFactory { private get; set; }
        private List<ISdRuntimeMessage> WarningMessages { get; set; }

        public InjectAttributesComponent()
          : base("Inject Attributes", "InjectAttr", "Inject attributes into a geometry or primitive object.", "ElviDex", "Attributes")
        {
            WarningMessages = new List<ISdRuntimeMessage>();
            ErrorMessageFactory = GrasshopperHyperGooComponentsContainer.Container.Resolve<ISdRuntimeMessageTypedFactory>();
            ReportFactory = GrasshopperHyperGooComponentsContainer.Container.Resolve<ISdVettingReportTypedFactory>();
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object to assign attributes to", GH_ParamAccess.item);
            pManager.AddGenericParameter("Attributes", "A", "Attributes to be assigned to the geometry", GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with added atttributes.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // SolveInstance runs once per data item. Clearing only on the first iteration keeps
            // the warnings from every item of this solution while dropping those of earlier
            // solutions.
            if (DA.Iteration == 0) WarningMessages.Clear();

            IGH_Goo inputGoo = null;
            SdObjectAttributesGoo newAttrGoo = null;

            DA.GetData(0, ref inputGoo);
            DA.GetData(1, ref newAttrGoo);

            if (inputGoo is IHyperGoo hg)
            {
                // A null Attributes, Value or UserDictionary makes the comparison false, so only
                // objects that already have at least one entry trigger the warning, and building
                // still goes ahead afterwards.
                if (hg.Attributes?.Value?.UserDictionary?.Count() > 0)
                {
                    ISdRuntimeMessage warningMessage = ErrorMessageFactory.CreateSdRuntimeMessage(
                    SdGhRuntimeMessageCodes.GH_WARN_7, NickName, "", "");
                    WarningMessages.Add(warningMessage);
                    ThrowWarning(warningMessage.Message);
                }
            }

            IHyperGoo hyperGoo;

            if (GrasshopperHyperGooComponents.GrasshopperHyperGooComponentsContainer.HyperGooUtils.TryCreateHyperGoo(inputGoo, newAttrGoo, out hyperGoo))
            {
                DA.SetData(0, hyperGoo);
            }
            else
            {
                // With no input object there is no type name to report, so a generic error is
                // given instead.
                if (inputGoo == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Type is not supported.");
                    return;
                }
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"{inputGoo.TypeName} is not supported.");
            }
        }

        void ThrowWarning(string msg)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
        }

        public ISdVettingReport Vet()
        {
            return ReportFactory.CreateVettingReport(WarningMessages);
        }

        protected override System.Drawing.Bitmap Icon => Resources.Inject_Attributes_24;
        public override Guid ComponentGuid { get { return new Guid("09E35786-D78B-440B-A6AB-09C3112DB366"); } }
    }
}
