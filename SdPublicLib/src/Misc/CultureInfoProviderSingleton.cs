using System.Globalization;

namespace ElviDex.Public.Misc {
    /// <summary>
    /// Returns the default culture (en-US).
    /// </summary>
    public class CultureInfoProviderSingleton : ICultureInfoProvider {

        /// <summary>
        /// This is one shared instance; en-US formats with a decimal point, for example 1.5.
        /// </summary>
        private static CultureInfo CultureInfo = CultureInfo.CreateSpecificCulture("en-US");

        public CultureInfo Default => CultureInfo;
    }
}
