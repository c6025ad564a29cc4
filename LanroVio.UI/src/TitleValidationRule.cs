/*
 * Rejects a value whose text is shorter than a minimum length, read from a wrapper at each
 * validation.
 */
namespace LanroVio.UI
{
    using System.Globalization;
    using System.Windows.Controls;

    using ElviDexMVVM;

    public class TitleValidationRule : ValidationRule
    {
        public IntegerDependencyObjectWrapper MinCharLimit { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value counts as empty text, so it fails whenever the minimum exceeds zero.
            if ((value ?? string.Empty).ToString().Length < MinCharLimit.Integer)
                return new ValidationResult(false, $"App name must be at least {MinCharLimit.Integer} characters long");
            return ValidationResult.ValidResult;
        }
    }
}
