/*
 * Converts between WPF colors and hue, saturation and value. Hue is in degrees, and the RGB
 * channels are fractions, as H2Rgb's scaling by 255 shows. The methods that take a Color wrap it
 * in an RGB and pass it to the RGB overloads. Rgb2Hsv gets its hue from Rgb2H, and H2Rgb builds a
 * fully saturated, full-brightness color through Hsv2Rgb.
 */
using System;
using System.Windows.Media;

namespace Garledor.WPF.Controls.Utilities
{
    internal static class Rgb2HsvConverter
    {
        public static HSV Rgb2Hsv(Color color)
        {
            RGB rgb = new RGB(color);
            return Rgb2Hsv(rgb);
        }

        // Convert RGB to HSV
        public static HSV Rgb2Hsv(RGB rgb)
        {
            double max = Math.Max(rgb.R, Math.Max(rgb.G, rgb.B));
            double min = Math.Min(rgb.R, Math.Min(rgb.G, rgb.B));
            double h = Rgb2H(rgb);
            double s = 0;
            // Black has a max of 0, so saturation is set to 0 instead of dividing by zero.
            if (max == 0)
                s = 0;
            else
                s = 1 - (min / max);
            double v = max;            
            return  new HSV() {H = h, S = s, V = v };
        }

        public static Color H2Rgb(double h)
        {
            HSV hsv = new HSV(h, 1, 1);
            RGB rgb = Hsv2Rgb(hsv);
            return Color.FromRgb(
                (byte)(rgb.R * 255),
                (byte)(rgb.G * 255),
                (byte)(rgb.B * 255)
                );
        }

        public static double Color2H(Color color)
        {
            RGB rgb = new RGB(color);
            return Rgb2H(rgb);
        }

        public static double Rgb2H(RGB rgb)
        {
            double h = 0;
            double max = Math.Max(rgb.R, Math.Max(rgb.G, rgb.B));
            double min = Math.Min(rgb.R, Math.Min(rgb.G, rgb.B));
            // Grays have no hue and get 0. Otherwise the channel holding the maximum picks the
            // 120-degree sector. For R=1, G=0, B=0.5 the red branch gives 60 * -0.5 = -30, which %
            // leaves negative, so adding 360 gives 330.
            if (max == min)
                h = 0;
            else if (max == rgb.R)
            {
                h = 60 * ((rgb.G - rgb.B) / (max - min)) % 360;
                if (rgb.G < rgb.B) h = 360 + h;
            }
            else if (max == rgb.G)
                h = 60 * ((rgb.B - rgb.R) / (max - min)) + 120;
            else if (max == rgb.B)
                h = 60 * ((rgb.R - rgb.G) / (max - min)) + 240;
            return h;
        }

        public static RGB Hsv2Rgb(HSV hsv)
        {            
            // i is the 60-degree sector and f the position inside it, and H=360 wraps to sector 0
            // with f=0. For H=90, S=1, V=1 this gives i=1, f=0.5, p=0, q=0.5, so the result is
            // R=0.5, G=1, B=0. A negative hue gives a negative sector, no branch matches, and the
            // RGB is returned as constructed.
            double i = Math.Floor(hsv.H / 60) % 6;
            double f = (hsv.H / 60) - Math.Floor(hsv.H / 60);
            double p = hsv.V * (1 - hsv.S);
            double q = hsv.V * (1 - f * hsv.S);
            double t = hsv.V * (1 - (1 - f) * hsv.S);
            RGB rgb = new RGB();
            if (i == 0)
            {
                rgb.R = hsv.V;
                rgb.G = t;
                rgb.B = p;
            }
            else if (i == 1)
            {
                rgb.R = q;
                rgb.G = hsv.V;
                rgb.B = p;
            }
            else if (i == 2)
            {
                rgb.R = p;
                rgb.G = hsv.V;
                rgb.B = t;
            }
            else if (i == 3)
            {
                rgb.R = p;
                rgb.G = q;
                rgb.B = hsv.V;
            }
            else if (i == 4)
            {
                rgb.R = t;
                rgb.G = p;
                rgb.B = hsv.V;
            }
            else if (i == 5)
            {
                rgb.R = hsv.V;
                rgb.G = p;
                rgb.B = q;
            }
            return rgb;
        }
    }
}
