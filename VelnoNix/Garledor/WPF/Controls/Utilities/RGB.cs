/*
 * Holds a color as three channel values from 0 to 1. It can be built from a WPF Color, from bytes
 * or from doubles. Every constructor sets the channels through the range-checked properties, so a
 * channel outside the range throws ArgumentOutOfRangeException.
 */
using System.Windows.Media;

namespace Garledor.WPF.Controls.Utilities
{
    public struct RGB
    {
        double r;
        double g;
        double b;

        public RGB(Color color)
        {
            // A struct constructor must assign every field before it can call the property
            // setters, so the fields are zeroed first and then overwritten by the checked setters.
            r = g = b = 0;
            // Bytes are divided by 255.0, so 0 maps to 0 and 255 maps to 1; for example, 128
            // becomes about 0.502.
            R = color.R / 255.0;
            G = color.G / 255.0;
            B = color.B / 255.0;
        }
        public RGB(byte red, byte green, byte blue)
        {
            r = g = b = 0;
            R = red / 255.0;
            G = green / 255.0;
            B = blue / 255.0;
        }
        public RGB(double red, double green, double blue)
        {
            r = g = b = 0;
            // Doubles are stored as given, so any value outside [0, 1] throws from the setter.
            R = red;
            G = green;
            B = blue;
        }
        public double R
        {
            get { return r; }
            set
            {
                // Both ends of the range are allowed. NaN fails both comparisons and throws.
                if (value >= 0 && value <= 1)
                    r = value;
                else
                    throw new System.ArgumentOutOfRangeException("R is not in the span [0, 1]");
            }
        }

        public double G
        {
            get { return g; }
            set
            {
                if (value >= 0 && value <= 1)
                    g = value;
                else
                    throw new System.ArgumentOutOfRangeException("G is not in the span [0, 1]");
            }
        }

        public double B
        {
            get { return b; }
            set
            {
                if (value >= 0 && value <= 1)
                    b = value;
                else
                    throw new System.ArgumentOutOfRangeException("B is not in the span [0, 1]");
            }
        }
    }
}
