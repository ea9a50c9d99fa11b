/*
 * Holds the application-wide theme as static state: four base colors, the foreground each implies,
 * the brushes built from them, shared highlight brushes, fonts and the Aero glass switch. Setting
 * a base color picks black or white foreground by luminance, then updateColors rebuilds the solid
 * brushes and raises ColorsChanged so controls such as IoWPFControlLabel repaint. The solid brush
 * getters build their brushes on first read. The gradient getters either cache one frozen brush or
 * build a new one from the current colors on each read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using WelroNex.WPF.Gfx;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace WelroNex.WPF.Gui
{
    public class IoWPFPreferences
    {
        /// <summary>
        /// A luminance above 0.5 selects black text and anything else selects white; for example, a
        /// near-white base gives black text and WhiteForeground false. An unchanged value returns
        /// early, so there is no rebuild and no event.
        /// </summary>
        public static Color cBase            { get { return _colorBase; } set { if (value == _colorBase) return; if (Gfx.IoWPFColorUtils.GetLuminance(value) > 0.5) { cBaseFrg = Colors.Black; whiteForeground = false; } else { cBaseFrg = Colors.White; whiteForeground = true; } _colorBase = value; updateColors(); } }
        public static Color cFormBkg {
            get { return _colorFormBkg; }
            set {
                // Uses the same luminance rule as cBase, but no white-text flag is kept for the
                // form colors.
                if (value == _colorFormBkg) return; if (IoWPFColorUtils.GetLuminance(value) > 0.5) { cFormFrg = Colors.Black; }
                else { cFormFrg = Colors.White; }
                _colorFormBkg = value; updateColors();
            }
        }
        public static Color cControlBkg { get { return _colorControlBkg; } set { if (value == _colorControlBkg) return; if (Gfx.IoWPFColorUtils.GetLuminance(value) > 0.5) { cControlFgr = Colors.Black; } else { cControlFgr = Colors.White; } _colorControlBkg = value; updateColors(); } }
        public static Color cSelected {
            get { return _colorSelected; }
            set {
                if (value == _colorSelected) return;
                // Also records whiteSelectedForeground, which is read through
                // WhiteSelectedForeground.
                if (IoWPFColorUtils.GetLuminance(value) > 0.5) { cSelectedFgr = Colors.Black; whiteSelectedForeground = false; }
                else { cSelectedFgr = Colors.White; whiteSelectedForeground = true; }
                _colorSelected = value;
                updateColors();
            }
        }
        /// <summary>
        /// These starting foregrounds are fixed values, not derived from the starting backgrounds;
        /// the luminance rule applies only after a background setter receives a new value.
        /// </summary>
        public static Color cBaseFrg = Colors.Black;
        public static Color cFormFrg = Colors.White;
        public static Color cControlFgr = Colors.Black;
        public static Color cSelectedFgr = Colors.Black;

        static Color _colorBase = Garledor.WPF.Controls.Converters.ColorToHexConverter.ConvertBack("#FFE7EDF1");
        static Color _colorFormBkg = Garledor.WPF.Controls.Converters.ColorToHexConverter.ConvertBack("#FFD9DFE2");
        static Color _colorControlBkg = Garledor.WPF.Controls.Converters.ColorToHexConverter.ConvertBack("#FFFFFFFE");
        static Color _colorSelected = Garledor.WPF.Controls.Converters.ColorToHexConverter.ConvertBack("#FFC1C8CF");

        /// <summary>
        /// Translucent fills used by IoWPFControlLabel: BrushHighlight covers the whole label and
        /// BrushHighlight1 covers the matched text.
        /// </summary>
        public static Brush BrushHighlight = new SolidColorBrush(Color.FromArgb(80, 255, 255, 0));
        public static Brush BrushHighlight1 = new SolidColorBrush(Color.FromArgb(120, 255, 180, 0));

        public static Typeface fontBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        public static Typeface fontNormal = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        public static Typeface fontSlim = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Thin, FontStretches.Normal);
        public static Typeface fontToolbar = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Expanded);

        static bool whiteForeground = false;
        static bool whiteSelectedForeground = false;
        static bool useAeroGlass = false;

        public static event EventHandler ColorsChanged;
        public static event EventHandler AeroGlassCompositionChanged;

        /// <summary>
        /// Runs from the first read of any solid brush property. updateColors does not set init, so
        /// a color setter that runs before that read does not prevent this rebuild and the second
        /// event it raises.
        /// </summary>
        static void initialize()
        {
            init = true;
            updateColors();
        }

        static void updateColors()
        {
            Console.WriteLine("UpdateColors");
            // Each call replaces the brushes with new instances, so controls must read the
            // properties again on ColorsChanged. Brushes assigned through the public setters are
            // overwritten here.
            colorBase = new SolidColorBrush(cBase);
            colorBaseFgr = new SolidColorBrush(cBaseFrg);
            colorFormBkg = new SolidColorBrush(cFormBkg);
            brushFormFgr = new SolidColorBrush(cFormFrg);
            colorControlBkg = new SolidColorBrush(cControlBkg);
            colorControlFgr = new SolidColorBrush(cControlFgr);
            colorSelected = new SolidColorBrush(cSelected);
            colorSelectedFgr = new SolidColorBrush(cSelectedFgr);

            // A frozen brush cannot be modified and can be used from any thread; a consumer that
            // needs a changed brush must clone it.
            colorBase.Freeze();
            colorFormBkg.Freeze();
            brushFormFgr.Freeze();
            colorControlBkg.Freeze();
            colorControlFgr.Freeze();
            colorSelected.Freeze();
            colorSelectedFgr.Freeze();
            
            // Raised with null sender and null args. Because the event is static, its handlers
            // keep their subscribers alive until they unsubscribe.
            if (ColorsChanged != null) ColorsChanged(null, null);
        }

        public static bool WhiteForeground
        {
            get { return whiteForeground; }
        }

        public static bool WhiteSelectedForeground
        {
            get { return whiteSelectedForeground; }
        }

        static bool init;
        static SolidColorBrush colorBase;
        static SolidColorBrush colorBaseFgr;
        static SolidColorBrush colorFormBkg;
        static SolidColorBrush brushFormFgr;
        static SolidColorBrush colorControlBkg;
        static SolidColorBrush colorControlFgr;
        static SolidColorBrush colorSelected;
        static SolidColorBrush colorSelectedFgr;
        static LinearGradientBrush brushMenuItemBkg;
        static RadialGradientBrush brushMenuItemHover;
        static LinearGradientBrush brushShadow;
        static LinearGradientBrush brushShadowInvers;
        static LinearGradientBrush brushGanttFadeOut;
        static Brush brushRedAnimatedOpacity;

        /// <summary>
        /// The getter runs the first build if none has happened yet. The setter swaps the brush
        /// without touching the color or raising ColorsChanged, and a brush set before the first
        /// read is replaced by that read's build.
        /// </summary>
        public static SolidColorBrush ColorBase
        { get { if (!init) initialize(); return colorBase; } set { colorBase = value; } }

        public static SolidColorBrush ColorBaseFgr
        { get { if (!init) initialize(); return colorBaseFgr; } set { colorBaseFgr = value; } }

        public static SolidColorBrush ColorFormBkg
        { get { if (!init) initialize(); return colorFormBkg; } set { colorFormBkg = value; } }

        public static SolidColorBrush ColorFormFgr
        { get { if (!init) initialize(); return brushFormFgr; } set { brushFormFgr = value; } }

        public static SolidColorBrush ColorControlBkg
        { get { if (!init) initialize(); return colorControlBkg; } set { colorControlBkg = value; } }

        public static SolidColorBrush ColorControlFgr
        { get { if (!init) initialize(); return colorControlFgr; } set { colorControlFgr = value; } }

        public static SolidColorBrush ColorSelected
        { get { if (!init) initialize(); return colorSelected; } set { colorSelected = value; } }

        public static SolidColorBrush ColorSelectedFgr
        { get { if (!init) initialize(); return colorSelectedFgr; } set { colorSelectedFgr = value; } }

        public static LinearGradientBrush BrushMenuItemBkg
        {
            get
            {
                // Built anew and left unfrozen on every read, so each caller gets its own brush
                // based on the current ColorBase. The vertical gradient passes ColorBase through
                // ReColorL with 1.1 at the top and 0.95 at the bottom.
                brushMenuItemBkg = new LinearGradientBrush();
                Color c1 = IoWPFColorUtils.ReColorL(ColorBase.Color, 1.1f);
                Color c2 = IoWPFColorUtils.ReColorL(ColorBase.Color, 0.95f);
                GradientStop gs1 = new GradientStop(c1, 0);
                GradientStop gs2 = new GradientStop(c2, 1);
                brushMenuItemBkg.StartPoint = new System.Windows.Point(0, 0);
                brushMenuItemBkg.EndPoint = new Point(0, 1);
                brushMenuItemBkg.GradientStops.Add(gs1);
                brushMenuItemBkg.GradientStops.Add(gs2);
                return brushMenuItemBkg;
            }
            set { brushMenuItemBkg = value; }
        }

        public static RadialGradientBrush BrushMenuItemHover
        {
            get
            {
                // This local hides the static field, so nothing is cached and each read returns a
                // new radial brush centered on the bottom edge.
                RadialGradientBrush brushMenuItemHover = new RadialGradientBrush();
                Color color1 = IoWPFColorUtils.ReColorL(ColorSelected.Color, 1.0f);
                Color color2 = IoWPFColorUtils.ReColorL(ColorSelected.Color, 1.1f);
                // The center is opaque and the rim has alpha 0, and the radii of 0.75 and 1 are
                // fractions of the element's bounds.
                color1.A = 255;
                color2.A = 0;
                // Colors are interpolated in linear scRGB space rather than sRGB.
                brushMenuItemHover.ColorInterpolationMode = ColorInterpolationMode.ScRgbLinearInterpolation;
                GradientStop gs1 = new GradientStop(color1, 0);
                GradientStop gs2 = new GradientStop(color2, 1);
                brushMenuItemHover.GradientStops.Add(gs1);
                brushMenuItemHover.GradientStops.Add(gs2);
                brushMenuItemHover.GradientOrigin = new Point(0.5, 1);
                brushMenuItemHover.Center = new Point(0.5, 1);
                brushMenuItemHover.RadiusX = 0.75;
                brushMenuItemHover.RadiusY = 1;
                return brushMenuItemHover;
            }
            set { brushMenuItemHover = value; }
        }

        public static LinearGradientBrush BrushShadow
        {
            get
            {
                // Built once and frozen, so every caller shares one instance. It fades from black
                // at alpha 100 at the top to transparent at the bottom.
                if (brushShadow == null)
                {
                    brushShadow = new LinearGradientBrush();
                    Color c1 = Color.FromArgb(100, 0, 0, 0);
                    Color c2 = Color.FromArgb(0, 0, 0, 0);
                    c2.A = 0;
                    GradientStop gs1 = new GradientStop(c1, 0);
                    GradientStop gs2 = new GradientStop(c2, 1);
                    brushShadow.StartPoint = new System.Windows.Point(0, 0);
                    brushShadow.EndPoint = new Point(0, 1);
                    brushShadow.GradientStops.Add(gs1);
                    brushShadow.GradientStops.Add(gs2);
                    brushShadow.Freeze();
                }
                return brushShadow; 
            }
            set { brushShadow = value; }
        }

        public static LinearGradientBrush BrushShadowInvers
        {
            get
            {
                // The reverse of BrushShadow with a lighter alpha of 50: transparent at the top
                // and darkest at the bottom.
                if (brushShadowInvers == null)
                {
                    brushShadowInvers = new LinearGradientBrush();
                    Color c1 = Color.FromArgb(50, 0, 0, 0);
                    Color c2 = Color.FromArgb(0, 0, 0, 0);
                    c2.A = 0;
                    GradientStop gs1 = new GradientStop(c2, 0);
                    GradientStop gs2 = new GradientStop(c1, 1);
                    brushShadowInvers.StartPoint = new System.Windows.Point(0, 0);
                    brushShadowInvers.EndPoint = new Point(0, 1);
                    brushShadowInvers.GradientStops.Add(gs1);
                    brushShadowInvers.GradientStops.Add(gs2);
                    brushShadowInvers.Freeze();

                }
                return brushShadowInvers; 
            }
            set { brushShadowInvers = value; }
        }

        /// <summary>
        /// Fades the control background to transparent.
        /// </summary>
        public static LinearGradientBrush BrushGanttFadeOut
        {
            get 
            {
                // Keeps the default diagonal from (0,0) to (1,1). The control background stays
                // solid for the first 75% of that line and fades to alpha 0 over the rest. A new
                // brush is built on each read, so it follows the current ColorControlBkg.
                LinearGradientBrush b = new LinearGradientBrush();
                Color c1 = ColorControlBkg.Color;
                Color c2 = ColorControlBkg.Color;
                c2.A = 0;
                GradientStop gs1 = new GradientStop(c1, 0.75);
                GradientStop gs2 = new GradientStop(c2, 1);
                b.GradientStops.Add(gs1);
                b.GradientStops.Add(gs2);
                return b;
            }
            set { brushGanttFadeOut = value; }
        }

        public static Brush BrushRedAnimatedOpacity
        {
            get
            {
                // Cached but not frozen, because a brush with a running animation cannot be
                // frozen; every control that uses it blinks in step.
                if (brushRedAnimatedOpacity == null)
                {
                    brushRedAnimatedOpacity = new SolidColorBrush(Colors.Red);
                    // Opacity goes from 0 to 1 in one second and back again, a two-second cycle
                    // that repeats forever.
                    DoubleAnimation da = new DoubleAnimation(0,1, TimeSpan.FromSeconds(1));
                    da.AutoReverse = true;
                    da.RepeatBehavior = RepeatBehavior.Forever;
                    brushRedAnimatedOpacity.BeginAnimation(SolidColorBrush.OpacityProperty, da);
                }
                return brushRedAnimatedOpacity;
            }
            set { brushRedAnimatedOpacity = value; }
        }

        /// <summary>
        /// With PreserveSig false, a failing HRESULT is thrown as an exception and the native out
        /// flag becomes the bool return value.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// The event is raised on every assignment, even when the value does not change, with null
        /// sender and null args.
        /// </summary>
        public static bool UseAeroGlass
        {
            get { return useAeroGlass; }
            set
            {
                useAeroGlass = value;
                if (AeroGlassCompositionChanged != null)
                    AeroGlassCompositionChanged(null, null);

            }
        }
        /// <summary>
        /// Gives false when composition is off or dwmapi.dll cannot be found; any other exception
        /// from the call is not caught.
        /// </summary>
        public static bool CanUseAeroGlass
        {
            get
            {
                bool result = false;
                try
                {
                    if (DwmIsCompositionEnabled())
                        result = true;
                }
                catch (DllNotFoundException) { }

                return result;
            }
        }

        static int DEBUG_COUNT = 0;
        static SolidColorBrush DEBUG_BRUSH = new SolidColorBrush(Color.FromArgb(85, 0, 255, 255));
        static Pen DEBUG_PEN = new Pen(new SolidColorBrush(Color.FromArgb(170, 0, 0, 255)), 1);

        static SolidColorBrush DebugFontBrush = new SolidColorBrush(Color.FromArgb(255, 255,255,255));
        static Typeface DebugFont = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        static FormattedText debugText;

        /// <summary>
        /// Increments a shared counter on each call and formats the counter, a slash, count and
        /// then text in 9 pt bold white Arial. For example, the third call with count 10 and text "
        /// items" gives "3/10 items".
        /// </summary>
        private static FormattedText DEBUG_TEXT(int count, string text)
        {
            DEBUG_COUNT++;
            return new FormattedText((DEBUG_COUNT + "/" + count + text), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, DebugFont, 9, DebugFontBrush);
        }

        public static void RENDER_DEBUG_BOUNDS(DrawingContext dc, Rect rect, int count)
        {
        }

        public static void RENDER_DEBUG_BOUNDS(DrawingContext dc, Rect rect, int count, string addText)
        {
        }
    }
}
