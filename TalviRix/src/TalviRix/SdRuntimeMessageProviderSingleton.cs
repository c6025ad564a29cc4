/*
 * Turns a runtime message code into formatted text, and derives its severity and origin from the
 * code's enum name. GetRuntimeMessage picks a fixed or formatted sentence for each code. It
 * prefixes that sentence with the code in dashed form and, when one is given, the component name.
 * Severity and origin are read from the parts of the name: a second part of "warn" means a
 * warning, and a name starting with "gh" means GH origin. Everything else counts as an error from
 * the IDE. The class keeps no state.
 */
using System;
using System.Linq;

namespace TalviRix
{
	public class SdRuntimeMessageProviderSingleton : ISdRuntimeMessageProvider
	{
		#region ISdRuntimeMessageProvider implementation
		public string GetRuntimeMessage(SdGhRuntimeMessageCodes code,
																		string componentName,
																		string firstValue = "",
																		string secondValue = "")
		{
			string errCodeStr = CodeToString(code);
			// Codes without a case leave the text empty, so the result is only the prefix, such as
			// "[X-Y]: ".
			string text = String.Empty;

			switch (code)
			{
				case SdGhRuntimeMessageCodes.GH_ERR_1:
					text = "Only floating parameters are allowed as inputs";
					break;
				case SdGhRuntimeMessageCodes.GH_ERR_2:
					// firstValue fills the placeholder and defaults to an empty string, which
					// gives "Parameter of type  is not supported".
					text = String.Format("Parameter of type {0} is not supported", firstValue);
					break;
				case SdGhRuntimeMessageCodes.GH_ERR_3:
					text = "A parameter is either an input or an output, but not both";
					break;
				case SdGhRuntimeMessageCodes.GH_ERR_4:
					text = "Each input of this component can have no more than one source";
					break;
				case SdGhRuntimeMessageCodes.GH_ERR_5:
					text = "Invalid data structure";
					break;
				case SdGhRuntimeMessageCodes.GH_ERR_6:
					text = "ElviDexOutput output limit exceeded";
					break;

				case SdGhRuntimeMessageCodes.GH_WARN_1:
					text = "Duplicate parameter declaration on the same component";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_2:
					text = "Duplicate parameter declaration on two components of the same type";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_3:
					text = "Unnamed parameters detected";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_4:
					text = "Multiple parameters with the same name";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_5:
					text = "The input contains a group that will be ignored. Please break up all groups within connected inputs";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_6:
					text = "A bitmap is bigger than 4 Mb";
					break;
				case SdGhRuntimeMessageCodes.GH_WARN_7:
					text = "Some input objects already contain attributes. Those attributes will be overwritten. Use the “Add Key-Value Pair” component to add keys to an existing attributes object.";
					break;

				case SdGhRuntimeMessageCodes.IDE_ERR_1:
					text = "Some of the ElviDex Input and Output components in your definition are throwing errors. Please review the components and fix the issues before uploading your definition";
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_2:
					text = String.Format("The component {0} is not supported", firstValue);
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_3:
					text = "Unsupported component from a 3rd party plugin";
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_4:
					text = "Unsupported version of a supported plugin";
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_5:
					text = String.Format("Definition exceeds the total number of file parts ({0})", firstValue);
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_6:
					text = String.Format("Definition exceeds the total number of data parts ({0})", firstValue);
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_7:
					text = "Definition has neither inputs, nor outputs";
					break;
				case SdGhRuntimeMessageCodes.IDE_ERR_8:
					text = "App name is too short. Please, make sure your name is at least 5 characters long";
					break;

				case SdGhRuntimeMessageCodes.IDE_WARN_1:
					text = "Some of the ElviDex Input and Output components of your definition are throwing warnings";
					break;
				case SdGhRuntimeMessageCodes.IDE_WARN_2:
					text = "Your app doesn't have any inputs. Use the ElviDex Input component to declare input parameters";
					break;
				case SdGhRuntimeMessageCodes.IDE_WARN_3:
					text = "Your app doesn't have any outputs. Use the ElviDex Output or Display Geometry components to declare geometry and data";
					break;
				case SdGhRuntimeMessageCodes.IDE_WARN_4:
					// Both values are substituted in order, so "12" and "10" give "Your app
					// computes in 12 seconds, but your account is limited to 10 seconds...".
					text = String.Format("Your app computes in {0} seconds, but your account is limited to {1} seconds. The definition might be rejected by our servers",
															 firstValue, secondValue);
					break;
				default:
					break;
			}

			// GH_ERR_3 with the component name "Box" gives "[GH-ERR-3]-[name: Box]: A parameter is
			// either an input or an output, but not both". A null or empty name gives the shorter
			// "[GH-ERR-3]: ..." form.
			if (!String.IsNullOrEmpty(componentName))
			{
				return String.Format("[{0}]-[name: {1}]: {2}", errCodeStr, componentName, text);
			}

			return String.Format("[{0}]: {1}", errCodeStr, text);
		}

		public string CodeToString(SdGhRuntimeMessageCodes code)
		{
			// GH_WARN_2 becomes "GH-WARN-2".
			return code.ToString().Replace("_", "-");
		}

		public SdRuntimeMessageSeverity DetermineSeverity(SdGhRuntimeMessageCodes code)
		{
			// GH_WARN_2 splits into GH, WARN and 2, and the lowered second part "warn" marks a
			// warning. The name needs at least one underscore, or indexing [1] throws.
			string type = code.ToString().Split('_')[1].ToLower();
			if (type == "warn")
				return SdRuntimeMessageSeverity.Warning;

			return SdRuntimeMessageSeverity.Error;
		}

		public SdRuntimeMessageOrigin DetermineOrigin(SdGhRuntimeMessageCodes code)
		{
			// The prefix check is case-insensitive, so IDE_ERR_1 gets IDE origin and GH_WARN_1
			// gets GH origin.
			if (code.ToString().ToLower().StartsWith("gh"))
				return SdRuntimeMessageOrigin.GH;

			return SdRuntimeMessageOrigin.IDE;
		}
		#endregion
	}
}
