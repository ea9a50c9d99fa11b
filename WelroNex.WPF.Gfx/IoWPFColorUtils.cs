/*
 * Adjusts one HSL component of a WPF colour by a round trip through HSL.RGB2HSL and HSL.HSL2RGB,
 * keeping the source alpha. It also has helpers to replace alpha, build a colour from HSL values
 * and read lightness.
 */
namespace WelroNex.WPF.Gfx
{
    using Gfx = System.Windows.Media;

    public class IoWPFColorUtils
    {
        /// <summary>
        /// HSL2RGB returns alpha 0, so every method here copies the source alpha back. A hue scaled
        /// past 1 wraps around to stay within the sextants HSL2RGB handles.
        /// </summary>
        public static Gfx.Color ReColorH(Gfx.Color c, float power)
        {
            double h = 0.0, s = 0.0, l = 0.0;
            HSL.RGB2HSL(c, out h, out s, out l);
            h = (h * power) % 1.0;
            Gfx.Color newColor = HSL.HSL2RGB(h, s, l);
            newColor.A = c.A;
            return newColor;
        }

        public static Gfx.Color ReColorS(Gfx.Color c, float power)
        {
            double h = 0.0, s = 0.0, l = 0.0;
            HSL.RGB2HSL(c, out h, out s, out l);
            s = s * power;
            // A saturation above 1 would give negative channels in HSL2RGB.
            if (s > 1) s = 1;
            Gfx.Color newColor = HSL.HSL2RGB(h, s, l);
            newColor.A = c.A;
            return newColor;
        }

        public static Gfx.Color ReColorL(Gfx.Color c, float power)
        {
            double h = 0.0, s = 0.0, l = 0.0;
            HSL.RGB2HSL(c, out h, out s, out l);
            // Lightness has no upper cap here. A power that pushes l past 1 gives white, because
            // HSL2RGB caps every channel at 1.
            l = l * power;
            Gfx.Color newColor = HSL.HSL2RGB(h, s, l);
            newColor.A = c.A;
            return newColor;
        }

        public static Gfx.Color ReColorSL(Gfx.Color c, double sub)
        {
            double h = 0.0, s = 0.0, l = 0.0;
            HSL.RGB2HSL(c, out h, out s, out l);
            // Subtracting darkens by a fixed amount. Example: l 0.3 with sub 0.5 is floored at 0,
            // which is black.
            l = l - sub;
            if (l < 0) l = 0;
            Gfx.Color newColor = HSL.HSL2RGB(h, s, l);
            newColor.A = c.A;
            return newColor;
        }

        public static Gfx.Color ReColorA(Gfx.Color c, byte alpha)
        {
            // Only alpha changes, with no HSL round trip.
            return Gfx.Color.FromArgb(alpha, c.R, c.G, c.B);
        }

        public static Gfx.Color GetHSLColor(byte a, double h, double s, double l)
        {
            Gfx.Color c = HSL.HSL2RGB(h, s, l);
            c.A = a;
            return c;
        }

        /// <summary>
        /// Returns HSL lightness, the mean of the largest and smallest channel, not a weighted
        /// luminance. White gives 1 and pure red gives 0.5.
        /// </summary>
        public static double GetLuminance(Gfx.Color c)
        {
            double h = 0.0, s = 0.0, l = 0.0;
            HSL.RGB2HSL(c, out h, out s, out l);
            return l;
        }
    }
}
