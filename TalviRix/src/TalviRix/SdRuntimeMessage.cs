/*
 * A runtime message whose text, severity and origin are computed once in the constructor by asking
 * the given provider about the code.
 */
namespace TalviRix
{
	public class SdRuntimeMessage : ISdRuntimeMessage
	{
		/// <summary>
		/// The public setter is write-only, and assigning a new provider later does not refresh the
		/// stored text, severity or origin.
		/// </summary>
		public ISdRuntimeMessageProvider MessageProvider { private get; set; }

		public SdGhRuntimeMessageCodes RuntimeMessageCode { get; private set; }

		public string Message { get; private set; }

		public SdRuntimeMessageSeverity Severity { get; private set; }

		public SdRuntimeMessageOrigin Origin { get; private set; }

		public SdRuntimeMessage(SdGhRuntimeMessageCodes code,
													 ISdRuntimeMessageProvider provider,
													 string componentName,
													 string valOne = "",
													 string valTwo = "")
		{
			RuntimeMessageCode = code;
			MessageProvider = provider;
			// The provider is used immediately, so a null provider throws here.
			Message = MessageProvider.GetRuntimeMessage(code, componentName, valOne, valTwo);
			Severity = MessageProvider.DetermineSeverity(code);
			Origin = MessageProvider.DetermineOrigin(code);
		}
	}
}
