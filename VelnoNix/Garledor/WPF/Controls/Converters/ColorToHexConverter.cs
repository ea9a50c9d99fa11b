using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Garledor.WPF.Controls.Converters
{
    /// <summary>
    /// Converts the selected color into its hex representation.
    /// </summary>
    [ValueConversion(typeof(Color), typeof(String))]
    public class ColorToHexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts the selected color into its hex representation.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be a Color; any other type throws InvalidCastException.
            return Convert((Color)value);
        }

        /// <summary>
        /// Converts a hex value into a color.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A partial entry, not six or eight hex digits, leaves the bound colour as it is.
            int digits = ((string)value).Count(Uri.IsHexDigit);
            if (digits != 6 && digits != 8) return Binding.DoNothing;
            return ConvertBack((string)value);
        }

        public static string Convert(Color value)
        {
            Color color = value;
            // Color.ToString yields "#AARRGGBB". For example, opaque (18, 52, 86) gives
            // "#FF123456", which ConvertBack accepts.
            return color.ToString();
        }

        public static Color ConvertBack(string value)
        {
            string cleanedValue = value;
            Regex regex = new Regex("[abcdefABCDEF\\d]+",RegexOptions.Compiled);
            StringBuilder sb = new StringBuilder();
            char[] chars = cleanedValue.ToCharArray();
            // Keeps only hex digits, one character at a time, so "#FF123456" becomes "FF123456".
            foreach (char chr in chars)
            {
                if (regex.IsMatch(chr.ToString()))
                {
                    sb.Append(chr);
                }
            }

            cleanedValue = sb.ToString();
            string red = string.Empty;
            string green = string.Empty;
            string blue = string.Empty;
            string alpha = "FF";

            //Add support for alpha value
            if (cleanedValue.Length == 6)
            {
                red = cleanedValue.Substring(0, 2);
                green = cleanedValue.Substring(2, 2);
                blue = cleanedValue.Substring(4, 2);
            }
            else if (cleanedValue.Length == 8)
            {
                alpha = cleanedValue.Substring(0, 2);
                red = cleanedValue.Substring(2, 2);
                green = cleanedValue.Substring(4, 2);
                blue = cleanedValue.Substring(6, 2);
            }

            //Set the resault
            Color convertedColor = Color.FromArgb(255, 0, 0, 0);
            // An unparsable channel, such as one left empty by "#123", makes int.Parse throw. The
            // exception is swallowed and opaque black is returned.
            try
            {
                // Two hex digits give at most 255, so the byte casts never overflow.
                int iAlpha = int.Parse(alpha, NumberStyles.HexNumber);
                int iRed = int.Parse(red, NumberStyles.HexNumber);
                int iGreen = int.Parse(green, NumberStyles.HexNumber);
                int iBlue = int.Parse(blue, NumberStyles.HexNumber);
                convertedColor = Color.FromArgb((byte)iAlpha, (byte)iRed, (byte)iGreen, (byte)iBlue);
            }
            catch {}

            return convertedColor;
        }

        #endregion IValueConverter Members
    }
}
