using System;
using System.Collections.Generic;

namespace ElviDex.Public.Model {
    /// <summary>
    /// Representation of a backend parameter on the client.
    /// It holds parameter information in two forms: direct access to the information members: e.g. 'Name' and 'TypeCode',
    /// or via a dictionary which allows for a generic returning type: e.g. 'MinimumValue' or 'Min'.
    /// </summary>
    public class SdParameterRepresentation : ISdParameterRepresentation {
        /// <summary>
        /// List of all backend parameter settings that are available and stored in an dictionary member.
        /// </summary>
        public Dictionary<string, object> Settings { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Backend parameter Id.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Parameter group id the parameter belongs to.
        /// </summary>
        public Guid ParamGroupGuid { get; set; }

        /// <summary>
        /// Backend parameter name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Backend parameter description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Backend parameter type.
        /// </summary>
        public ParamTypeCodes TypeCode { get; set; }

        /// <summary>
        /// Index of the backend parameter to specify the order of parameters as user-interface represenation.
        /// </summary>
        public int ParamUiIndex { get; }

        /// <summary>
        /// Backend parameter data structure, i.e. the value of such parameter can be a simple one-dimensional value
        /// such as '5' for instance, or a multi-dimensional value as a three-dimensional coordinate i.e. '[2,3,5]'.
        /// </summary>
        public string Structure { get; private set; }

        /// <summary>
        /// Initializes an instance of a backend parameter representation.
        /// </summary>
        /// <param name="guid">Id of the parameter.</param>
        /// <param name="groupGuid">Parameter group id the parameter belongs to.</param>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="description">Description of the parameter.</param>
        /// <param name="type">Type of the parameter as parameter type code.</param>
        /// <param name="structure">Data structure of the parameter.</param>
        /// <param name="additionalSettings">Dictionary of all remaining parameter settings.</param>
        /// <param name="index">Index of the backend parameter for ordering as user interface representation.</param>
        public SdParameterRepresentation(Guid guid, Guid groupGuid, string name, string description,
                                         ParamTypeCodes type, string structure,
                                         Dictionary<string, object> additionalSettings,
                                         int index) {
            // Every value is stored as given; null name or description stay null and are not
            // replaced by empty strings.
            Guid = guid;
            ParamGroupGuid = groupGuid;
            Name = name;
            Description = description;
            TypeCode = type;
            Structure = structure;
            ParamUiIndex = index;
            // Settings is already an empty dictionary from its initializer, so the additional
            // settings are copied into it rather than replacing it; a null argument throws when
            // the loop enumerates it.
            AddSettings(additionalSettings);
        }

        /// <summary>
        /// Adds or updates a backend parameter settings item to the settings dictionary.
        /// </summary>
        /// <param name="name">Name of the settings item.</param>
        /// <param name="obj">Value of the settings item.</param>
        private void AddSetting(string name, object obj) {
            // Both branches store the value through the indexer, so a repeated name overwrites the
            // earlier value instead of throwing as Dictionary.Add would.
            if (!Settings.ContainsKey(name)) {
                Settings[name] = obj;
                return;
            }
            Settings[name] = obj;
        }

        /// <summary>
        /// Adds or updates a set of backend parameter settings to the settings dictionary.
        /// </summary>
        /// <param name="settingsDict">Dictionary of all backend parameter settings as name/value pairs.</param>
        private void AddSettings(Dictionary<string, object> settingsDict) {
            // The dictionary passed in cannot hold duplicate keys, so each key is stored once
            // here.
            foreach (var item in settingsDict) {
                AddSetting(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Parses the parameter type code to the s-type name as string.
        /// </summary>
        /// <param name="typeCode">Parameter type code.</param>
        /// <returns>S-type name as string.</returns>
        private string ToStringAndAppendSPrefix(ParamTypeCodes typeCode) => "s" + typeCode.ToString();

        /// <summary>
        /// Gets the s-type name as string of the backend parameter type code.
        /// </summary>
        /// <returns>S-type name as string.</returns>
        public string GetSTypeName() => ToStringAndAppendSPrefix(TypeCode);

        /// <summary>
        /// Gets the sdtf type hint of the parameter type code.
        /// </summary>
        /// <returns>Sdtf type hint of the parameter type code.</returns>
        public string GetSdtfTypeHint() => ParamTypeCodeSdtfTypeHintConversion.GetSdtfTypehintFromParamTypeCode(TypeCode);
    }
}
