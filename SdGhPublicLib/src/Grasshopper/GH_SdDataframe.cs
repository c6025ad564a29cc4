/*
 * Wraps an SdDefinitionDataframe as a Grasshopper goo value so document metadata can live in a
 * parameter's persistent data and be saved with the definition. Write flattens the frame into
 * GH_IO items and stores the input and output group dictionaries as JSON strings. Read rebuilds a
 * new frame from those items through the constructor that takes all nine values. Both methods
 * handle their own items first and then return the base implementation's result.
 */
using Grasshopper.Kernel.Types;
using TalviRix;
using GH_IO.Serialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TalviRix.Models;
using System.Dynamic;

namespace ElviDex.Public.Grasshopper
{
    public class GH_SdDataframe : GH_Goo<SdDefinitionDataframe>, GH_IO.GH_ISerializable
    {
        #region ------------------------------------- Constructors ---------------------------------------

        /// <summary>
        /// Value holds a default frame until Read or the caller replaces it.
        /// </summary>
        public GH_SdDataframe() { Value = new SdDefinitionDataframe(); }

        public GH_SdDataframe(SdDefinitionDataframe db)
        {
            Value = db;
        }
        #endregion

        #region ------------------------------------ Read/Write ------------------------------------------

        /// <summary>
        /// These keys are shared by Write and Read; renaming one makes files saved under the old
        /// key unreadable for that item.
        /// </summary>
        private const string IoAppNameKey = "AppName";
        private const string IoDocumentName = "DocumentName";
        private const string IoAppDescriptionKey = "AppDescription";
        private const string IoInputGroupsKey = "InputGroups";
        private const string IoOutputGroupsKey = "OutputGroups";
        private const string IoAbsoluteToleranceKey = "AbsoluteTolerance";
        private const string IoRelativeToleranceKey = "RelativeTolerance";
        private const string IoAngleToleranceKey = "AngleTolerance";
        private const string IoUnitSystemKey = "UnitSystem";
        /// <summary>
        /// When Value is null, none of the items below are written, only the base data.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (Value != null)
            {
                writer.SetString(IoAppNameKey, Value.AppName);
                writer.SetString(IoDocumentName, Value.DocumentName);
                writer.SetString(IoAppDescriptionKey, Value.AppDescription);
                // Groups are stored as JSON text, and Read parses them as Dictionary<Guid,
                // SdIoGroupInfo>, so these properties must serialize to that shape.
                writer.SetString(IoOutputGroupsKey, JsonConvert.SerializeObject(Value.OutputGroups));
                writer.SetString(IoInputGroupsKey, JsonConvert.SerializeObject(Value.InputGroups));
                writer.SetDouble(IoAbsoluteToleranceKey, Value.AbsoluteTolerance);
                writer.SetDouble(IoRelativeToleranceKey, Value.RelativeTolerance);
                writer.SetDouble(IoAngleToleranceKey, Value.AngleTolerance);
                writer.SetInt32(IoUnitSystemKey, Value.UnitSystem);
            }
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            var AppName = reader.GetString(IoAppNameKey);
            var DocumentName = reader.GetString(IoDocumentName);
            var AppDescription = reader.GetString(IoAppDescriptionKey);

            // Each JSON string is parsed into a new dictionary keyed by group Guid.
            var InputGroupsAsDict = JsonConvert.DeserializeObject<Dictionary<Guid, SdIoGroupInfo>>(reader.GetString(IoInputGroupsKey));
            var OutputGroupsAsDict = JsonConvert.DeserializeObject<Dictionary<Guid, SdIoGroupInfo>>(reader.GetString(IoOutputGroupsKey));

            // backwards compatibility with Grasshopper files created with V1.0 of plugin
            double AbsoluteTolerance = -1.0;
            // An absent item leaves its value at -1. For example, a file holding only the name and
            // group items yields a frame whose three tolerances and UnitSystem are all -1.
            if (reader.ItemExists(IoAbsoluteToleranceKey))
                AbsoluteTolerance = reader.GetDouble(IoAbsoluteToleranceKey);

            double RelativeTolerance = -1.0;
            if (reader.ItemExists(IoRelativeToleranceKey))
                RelativeTolerance = reader.GetDouble(IoRelativeToleranceKey);

            double AngleTolerance = -1.0;
            if (reader.ItemExists(IoAngleToleranceKey))
                AngleTolerance = reader.GetDouble(IoAngleToleranceKey);

            int UnitSystem = -1;
            if (reader.ItemExists(IoUnitSystemKey))
                UnitSystem = reader.GetInt32(IoUnitSystemKey);

            var db = new SdDefinitionDataframe(
                AppName,
                DocumentName,
                AppDescription,
                InputGroupsAsDict,
                OutputGroupsAsDict,
                AbsoluteTolerance, RelativeTolerance, AngleTolerance, UnitSystem);

            // Value is replaced by a new frame rather than updated, so earlier references to the
            // old frame keep their old data.
            Value = db;

            return base.Read(reader);
        }
        #endregion

        #region ----------------------------------- Base methods ------------------------------------------

        /// <summary>
        /// Every instance reports valid, including one that holds a default frame.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeName
        {
            get { return "Document Database"; }
        }

        public override string TypeDescription
        {
            get { return "ElviDex Document Metadata"; }
        }

        /// <summary>
        /// The copy wraps whatever Clone returns, not the same goo instance.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new GH_SdDataframe(Value.Clone());
        }

        /// <summary>
        /// Returns a fixed label that does not depend on the frame's contents.
        /// </summary>
        public override string ToString()
        {
            return "ElviDex Database";
        }
        #endregion
    }
}
