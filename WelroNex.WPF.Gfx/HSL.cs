/*
 * Converts between WPF colours and hue, saturation and lightness doubles in the range 0 to 1, with
 * hue as a fraction of a full turn. HSL2RGB derives the largest and smallest channel from
 * lightness and saturation, then places them by which sixth of the hue circle the hue falls in.
 * RGB2HSL works back from the largest and smallest channel.
 */
using System;

namespace WelroNex.WPF.Gfx
{
    using Gfx = System.Windows.Media;

    /// <summary>
    /// RGB2HSL: R,G,B => H,S,L
    /// HSL2RGB: H,S,L = > R,G,B
    /// </summary>
    public class HSL
    {
        /// <summary>
        /// http://www.easyrgb.com/math.php?MATH=M19
        /// </summary>
        public static Gfx.Color HSL2RGB(double h, double sl, double l)
        {
            double v;
            double r, g, b;

            r = l;
            g = l;
            b = l;
            // v is the largest channel. When it is not above 0, all three channels keep the grey
            // value l.
            v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
            if (v > 0)
            {
                double m;
                double sv;
                int sextant;
                double fract, vsf, mid1, mid2;

                m = l + l - v;
                sv = (v - m) / v;
                // Each sextant covers 60 degrees of hue. The hue must be below 1, because 1.0
                // gives sextant 6, which no case matches. Example: h 0, sl 1 and l 0.5 give v 1, m
                // 0 and sextant 0, which is pure red.
                h *= 6.0;
                sextant = (int)h;
                fract = h - sextant;
                vsf = v * sv * fract;
                mid1 = m + vsf;
                mid2 = v - vsf;

                switch (sextant)
                {
                    case 0:
                        r = v;
                        g = mid1;
                        b = m;
                        break;
                    case 1:
                        r = mid2;
                        g = v;
                        b = m;
                        break;
                    case 2:
                        r = m;
                        g = v;
                        b = mid1;
                        break;
                    case 3:
                        r = m;
                        g = mid2;
                        b = v;
                        break;
                    case 4:
                        r = mid1;
                        g = m;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = m;
                        b = mid2;
                        break;
                }
            }

            Gfx.Color rgb;
            rgb = new Gfx.Color();

            // Convert.ToByte rounds to nearest with ties to even and throws outside 0 to 255, so
            // values are capped at 1 first. For example, 0.5 becomes 127.5, then 128.
            if (r > 1.0) r = 1.0;
            if (g > 1.0) g = 1.0;
            if (b > 1.0) b = 1.0;


            rgb.R = Convert.ToByte(r * 255);
            rgb.G = Convert.ToByte(g * 255);
            rgb.B = Convert.ToByte(b * 255);

            return rgb;
        }

        /// <summary>
        /// http://www.easyrgb.com/math.php?MATH=M18#text18
        /// </summary>
        public static void RGB2HSL(Gfx.Color rgb, out double h, out double s, out double l)
        {
            double r, g, b, max, min, dif;
            r = (double)rgb.R / 255;
            g = (double)rgb.G / 255;
            b = (double)rgb.B / 255;
            h = 0.0;
            s = 0.0;
            l = 0.0;

            max = Math.Max(r, g);
            max = Math.Max(max, b);

            min = Math.Min(r, g);
            min = Math.Min(min, b);
            l = (min + max) / 2;

            // For black, all three outputs stay 0.
            if (l <= 0.0) return;
            dif = max - min;

            s = dif;
            // Zero spread means grey, which keeps hue and saturation at 0.
            if (s > 0.0)
            {
                s = s / ((l <= 0.5) ? (max + min) : (2.0 - max - min));
            }
            else
                return;

            double rr, gg, bb;
            rr = (max - r) / dif;
            gg = (max - g) / dif;
            bb = (max - b) / dif;

            // The largest channel picks the sector. Example: pure green gives 1 + rr = 2, so h =
            // 2/6, about 0.333.
            if (r == max) h = (g == min) ? (5.0 + bb) : (1.0 - gg);
            else if (g == max) h = (b == min) ? (1.0 + rr) : (3.0 - bb);
            else h = (r == min) ? (3.0 + gg) : (5.0 - rr);
            // Red with equal green and blue gives 6, which is hue 0 again.
            h = (h / 6) % 1.0;
        }
    }

}
