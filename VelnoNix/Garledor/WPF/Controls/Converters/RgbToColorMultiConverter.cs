/*
 * Turns several bound values into a WPF Color. The converter parameter says which of alpha, red,
 * green and blue come from the bindings and which are fixed numbers. Conversion works one way
 * only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace Garledor.WPF.Controls.Converters
{
    public class RgbToColorMultiConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] vals = new byte[4] { 0, 0, 0, 0 };
            string vs = (string)parameter;
            string[] vss = vs.Split(' ');
            int count = 0;
            for (int num = 0; num < vss.Length; num++ )
            {
                // Each space-separated token fills the slot at its own position when it parses as
                // a byte. A failed parse still writes 0 to that slot. Otherwise a letter A, R, G
                // or B takes the next bound value, which must be a boxed byte for the cast to
                // succeed. With parameter "255 R G B" and values 10, 20, 30, the result is A=255,
                // R=10, G=20, B=30.
                if (!byte.TryParse(vss[num], out vals[num]))
                {
                    if (vss[num] == "A")
                    {
                        vals[0] = (byte)values[count++];
                    }
                    else if (vss[num] == "R")
                    {
                        vals[1] = (byte)values[count++];
                    }
                    else if (vss[num] == "G")
                    {
                        vals[2] = (byte)values[count++];
                    }
                    else if (vss[num] == "B")
                    {
                        vals[3] = (byte)values[count++]; 
                    }
                }
            }
            return Color.FromArgb(
                vals[0],
                vals[1],
                vals[2],
                vals[3]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
