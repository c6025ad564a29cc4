/*
 * Checks e-mail syntax with one case-insensitive regular expression. The field is static, so each
 * new instance replaces the pattern shared by every instance.
 */
using System.Text.RegularExpressions;

namespace ElviDex.Public.Misc {
    public class EmailUtilities : IEmailUtilities {

        private static Regex ValidEmailRegex;

        public EmailUtilities() {
            ValidEmailRegex = new Regex(@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|" + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)" + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$", RegexOptions.IgnoreCase);
        }

        public bool EmailIsValid(string emailAddress) {
            return ValidEmailRegex.IsMatch(emailAddress);
        }

    }
}
