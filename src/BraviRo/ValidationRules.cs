using System;
using System.Globalization;
using System.Windows.Controls;

namespace BraviRo
{
    /// <summary>
    /// Accepts text that is a whole number from 0 to 255.
    /// </summary>
    public class ByteRangeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int n;
            if (!int.TryParse(Convert.ToString(value), NumberStyles.Integer, cultureInfo, out n) || n < 0 || n > 255)
                return new ValidationResult(false, "0 - 255");
            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// Accepts text that is a DPI value within the sensor's range, in the device's steps of 50.
    /// </summary>
    public class DpiRangeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int n;
            if (!int.TryParse(Convert.ToString(value), NumberStyles.Integer, cultureInfo, out n) || n < 100 || n > 16000 || n % 50 != 0)
                return new ValidationResult(false, "100 - 16000");
            return ValidationResult.ValidResult;
        }
    }
}
