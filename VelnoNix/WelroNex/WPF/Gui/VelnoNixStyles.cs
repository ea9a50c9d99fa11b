/*
 * Builds brushes for borders, backgrounds and hover effects from the colours in IoWPFPreferences
 * and hands each back through an out parameter. Most Create methods keep the last brush in a
 * static field together with the text of the colour it came from. They rebuild only when the
 * current preference colour's ToString differs, so all callers share one instance until a colour
 * changes. Except for the hover brush, every brush handed out is frozen, which makes it read-only
 * and usable from any thread. CreateColoredBkg and CreateHover build a new brush on every call,
 * and CreateGrayOut builds only once.
 */
namespace WelroNex.WPF.Gui {
    using System.Windows;
    using System.Windows.Media;
    using WelroNex.WPF.Resources;
    using WelroNex.WPF.Gfx;

    public class VelnoNixStyles {
        /// <summary>
        /// CreateBorder declares a local c1 that hides this field, so only CreateHover ever writes
        /// it.
        /// </summary>
        private static Color c1;
        private static Color c2;

        private static GradientStop gs1;
        private static GradientStop gs2;

        private static RadialGradientBrush BrushHover;
        /// <summary>
        /// Cache keys: each holds the Color.ToString text the matching brush was last built from,
        /// and the next call compares against it to decide whether to rebuild.
        /// </summary>
        private static string valueBrushBkg = string.Empty;
        private static string valueBrushSelectedBkg = string.Empty;
        private static string valueBrushBorder = string.Empty;
        private static string valueBrushBorderFocused = string.Empty;
        /// <summary>
        /// BrushBkg, BrushSelectedBkg and the four border brushes start as empty non-null brushes,
        /// so their null tests do not fire and the colour key decides the first build. The other
        /// cached brushes start null.
        /// </summary>
        public static LinearGradientBrush BrushBkg = new LinearGradientBrush();
        /// <summary>
        /// Taken only around the rebuild in CreateBkg.
        /// </summary>
        private static readonly object brushBkgLock = new object();
        public static LinearGradientBrush BrushSelectedBkg = new LinearGradientBrush();

        public static SolidColorBrush BrushBorder = new SolidColorBrush();
        public static SolidColorBrush BrushBorderA = new SolidColorBrush();
        public static SolidColorBrush BrushBorderFocused = new SolidColorBrush();
        public static SolidColorBrush BrushBorderAFocused = new SolidColorBrush();
        /// <summary>
        /// Built once by CreateGrayOut and never compared against a colour key.
        /// </summary>
        public static SolidColorBrush BrushGrayOut;

        private static string valueBrushRowItemBkg = string.Empty;
        public static SolidColorBrush BrushRowItemBkg;

        private static string valueBrushRowItemSelectedBkg = string.Empty;
        public static LinearGradientBrush BrushRowItemSelectedBkg;

        private static string valueBrushHeaderBkg = string.Empty;
        public static LinearGradientBrush BrushHeaderBkg;

        private static string valueBrushHeaderSelectedBkg = string.Empty;
        public static LinearGradientBrush BrushHeaderSelectedBkg;

        private static string valueBrushCardBkg = string.Empty;
        public static LinearGradientBrush BrushCardBkg;

        private static string valueBrushCardSelectedBkg = string.Empty;
        public static LinearGradientBrush BrushCardSelectedBkg;

        public static void CreateBkg(out Brush brushBkg) {
            // The reuse test reads BrushBkg and its key outside the lock; only the rebuild below
            // runs under brushBkgLock.
            if (BrushBkg != null && IoWPFPreferences.ColorBase.Color.ToString() == valueBrushBkg)
                brushBkg = BrushBkg;
            else
                lock (brushBkgLock) {
                    // A fresh brush is assigned because the previous one may be frozen, and a
                    // frozen brush cannot be changed.
                    BrushBkg = new LinearGradientBrush();

                    // Four shades of the base colour from ReColorSL, used in this order from the
                    // top edge down.
                    var st = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0);
                    var st1 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0.165);
                    var st2 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0.3);
                    var st3 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0.175);


                    // The stops at 0.37 and 0.39 lie only 2% of the height apart, so the shade
                    // switches almost at once about 38% down instead of blending over the whole
                    // height.
                    var gra = new GradientStop(st, 0);
                    var gra1 = new GradientStop(st1, 0.37);
                    var gra2 = new GradientStop(st2, 0.39);
                    var gra3 = new GradientStop(st3, 1);
                    BrushBkg.GradientStops.Add(gra);
                    BrushBkg.GradientStops.Add(gra1);
                    BrushBkg.GradientStops.Add(gra2);
                    BrushBkg.GradientStops.Add(gra3);
                    BrushBkg.GradientStops.Freeze();
                    gra.Freeze();
                    gra1.Freeze();
                    gra2.Freeze();
                    gra3.Freeze();

                    // Start and end points are set before BrushBkg.Freeze, since a frozen brush
                    // rejects changes. From (0,0) to (0,1) in relative units, the gradient runs
                    // top to bottom.
                    BrushBkg.StartPoint = new Point(0, 0);
                    BrushBkg.EndPoint = new Point(0, 1);

                    BrushBkg.Freeze();
                    brushBkg = BrushBkg;
                    // Records the colour this brush was built from, for the next call's
                    // comparison.
                    valueBrushBkg = IoWPFPreferences.ColorBase.Color.ToString();
                }
        }

        /// <summary>
        /// Same four-stop recipe as CreateBkg, but for any colour and with no cache: each call
        /// returns a new frozen brush.
        /// </summary>
        public static void CreateColoredBkg(out Brush brushBkg, Color color) {
            brushBkg = new LinearGradientBrush();

            var st = IoWPFColorUtils.ReColorSL(color, 0);
            var st1 = IoWPFColorUtils.ReColorSL(color, 0.165);
            var st2 = IoWPFColorUtils.ReColorSL(color, 0.3);
            var st3 = IoWPFColorUtils.ReColorSL(color, 0.175);

            var gra = new GradientStop(st, 0);
            var gra1 = new GradientStop(st1, 0.37);
            var gra2 = new GradientStop(st2, 0.39);
            var gra3 = new GradientStop(st3, 1);
            ((LinearGradientBrush)brushBkg).GradientStops.Add(gra);
            ((LinearGradientBrush)brushBkg).GradientStops.Add(gra1);
            ((LinearGradientBrush)brushBkg).GradientStops.Add(gra2);
            ((LinearGradientBrush)brushBkg).GradientStops.Add(gra3);

            ((LinearGradientBrush)brushBkg).StartPoint = new Point(0, 0);
            ((LinearGradientBrush)brushBkg).EndPoint = new Point(0, 1);

            ((LinearGradientBrush)brushBkg).GradientStops.Freeze();
            gra.Freeze();
            gra1.Freeze();
            gra2.Freeze();
            gra3.Freeze();
            brushBkg.Freeze();
        }

        public static void CreateSelectedBkg(out Brush brushSelectedBkg) {
            // Same recipe as CreateBkg, built from ColorSelected and keyed on
            // valueBrushSelectedBkg, but without taking a lock.
            if (BrushSelectedBkg == null || IoWPFPreferences.ColorSelected.Color.ToString() != valueBrushSelectedBkg) {
                BrushSelectedBkg = new LinearGradientBrush();

                var st = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0);
                var st1 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0.165);
                var st2 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0.3);
                var st3 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0.175);

                var gra = new GradientStop(st, 0);
                var gra1 = new GradientStop(st1, 0.37);
                var gra2 = new GradientStop(st2, 0.39);
                var gra3 = new GradientStop(st3, 1);
                BrushSelectedBkg.GradientStops.Add(gra);
                BrushSelectedBkg.GradientStops.Add(gra1);
                BrushSelectedBkg.GradientStops.Add(gra2);
                BrushSelectedBkg.GradientStops.Add(gra3);

                BrushSelectedBkg.StartPoint = new Point(0, 0);
                BrushSelectedBkg.EndPoint = new Point(0, 1);

                // Freezing the brush also freezes its stop collection and stops, so the Freeze
                // calls after it act on objects already frozen.
                BrushSelectedBkg.Freeze();
                gra.Freeze();
                gra1.Freeze();
                gra2.Freeze();
                gra3.Freeze();
                brushSelectedBkg = BrushSelectedBkg;
                valueBrushSelectedBkg = IoWPFPreferences.ColorSelected.Color.ToString();
            } else
                brushSelectedBkg = BrushSelectedBkg;
        }

        /// <summary>
        /// A new radial brush is built on every call, and BrushHover, c1, c2, gs1 and gs2 are
        /// overwritten, so earlier callers keep their own brush.
        /// </summary>
        public static void CreateHover(out Brush brushHover) {
            BrushHover = new RadialGradientBrush();

            // c1 is fully opaque and c2 fully transparent, so the glow fades out toward its edge.
            // ScRgb linear interpolation blends the two in linear colour space.
            c1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 1f);
            c2 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 1.1f);
            c1.A = 255;
            c2.A = 0;

            BrushHover.ColorInterpolationMode = ColorInterpolationMode.ScRgbLinearInterpolation;

            gs1 = new GradientStop(c1, 0);
            gs2 = new GradientStop(c2, 1);
            BrushHover.GradientStops.Add(gs1);
            BrushHover.GradientStops.Add(gs2);
            // Origin and centre sit at the bottom middle with radius 1 in relative units, so the
            // glow starts at the bottom edge and just reaches the top edge straight above.
            BrushHover.GradientOrigin = new Point(0.5, 1.0);
            BrushHover.Center = new Point(0.5, 1.0);
            BrushHover.RadiusX = 1.0;
            BrushHover.RadiusY = 1.0;
            // Opacity 0 keeps the brush invisible until something raises it. Only the two stops
            // are frozen and the brush is left unfrozen, so Opacity can still change.
            BrushHover.Opacity = 0;

            gs1.Freeze();
            gs2.Freeze();

            brushHover = BrushHover;
        }

        /// <summary>
        /// Two independent caches: the plain pair follows ColorBase and the focused pair follows
        /// ColorSelected, so a change to one colour rebuilds only its own pair.
        /// </summary>
        public static void CreateBorder(out Brush brushBorder, out Brush brushBorderA, out Brush brushBorderFocused, out Brush brushBorderAFocused) {
            if (BrushBorder == null || IoWPFPreferences.ColorBase.Color.ToString() != valueBrushBorder) {
                // Both brushes of a pair share one ReColorL shade at 0.7 and differ only in alpha:
                // 200 of 255 is about 78% opaque, and 100 is about 39%.
                var c = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorBase.Color, 0.7f);
                c.A = 200;
                BrushBorder = new SolidColorBrush(c);
                BrushBorder.Freeze();
                var c1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorBase.Color, 0.7f);
                c1.A = 100;
                BrushBorderA = new SolidColorBrush(c1);
                BrushBorderA.Freeze();
                brushBorder = BrushBorder;
                brushBorderA = BrushBorderA;

                valueBrushBorder = IoWPFPreferences.ColorBase.Color.ToString();
            } else {
                brushBorder = BrushBorder;
                brushBorderA = BrushBorderA;
            }

            if (BrushBorderFocused == null || IoWPFPreferences.ColorSelected.Color.ToString() != valueBrushBorderFocused) {
                var c = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 0.7f);
                c.A = 200;
                BrushBorderFocused = new SolidColorBrush(c);
                BrushBorderFocused.Freeze();
                var c1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 0.7f);
                c1.A = 100;
                BrushBorderAFocused = new SolidColorBrush(c1);
                BrushBorderAFocused.Freeze();
                brushBorderFocused = BrushBorderFocused;
                brushBorderAFocused = BrushBorderAFocused;

                valueBrushBorderFocused = IoWPFPreferences.ColorSelected.Color.ToString();
            } else {
                brushBorderFocused = BrushBorderFocused;
                brushBorderAFocused = BrushBorderAFocused;
            }
        }

        public static void CreateGrayOut(out Brush brushGrayOut) {
            // The first call builds the brush from ColorFormBkg; later calls reuse it.
            if (BrushGrayOut == null) {
                var c1 = IoWPFPreferences.ColorFormBkg.Color;
                // Alpha 100 of 255 makes the form background about 39% opaque. Because only null
                // is tested, later changes to ColorFormBkg do not reach this brush.
                c1.A = 100;
                BrushGrayOut = new SolidColorBrush(c1);
                BrushGrayOut.Freeze();
                brushGrayOut = BrushGrayOut;
            } else {
                brushGrayOut = BrushGrayOut;
            }
        }

        #region control styles

        public static void CreateRowItemBkg(out Brush brushBkg) {
            if (BrushRowItemBkg == null || IoWPFPreferences.ColorControlBkg.Color.ToString() != valueBrushRowItemBkg) {
                // No new brush is built: the preference brush object itself is stored and frozen.
                // After this call that object can no longer be changed in place, so a new control
                // colour has to arrive as a new brush.
                BrushRowItemBkg = IoWPFPreferences.ColorControlBkg;
                BrushRowItemBkg.Freeze();
                brushBkg = BrushRowItemBkg;

                valueBrushRowItemBkg = IoWPFPreferences.ColorControlBkg.Color.ToString();
            } else
                brushBkg = BrushRowItemBkg;
        }

        public static void CreateRowItemSelectedBkg(out Brush brushSelectedBkg) {
            if (BrushRowItemSelectedBkg == null || IoWPFPreferences.ColorSelected.Color.ToString() != valueBrushRowItemSelectedBkg) {
                BrushRowItemSelectedBkg = new LinearGradientBrush();

                // Two ReColorL shades of ColorSelected, 1.05 at the top and 0.95 at the bottom,
                // give a slight top-to-bottom fall.
                var st = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 1.05F);
                var st1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 0.95F);

                var gra = new GradientStop(st, 0);
                var gra1 = new GradientStop(st1, 1);
                BrushRowItemSelectedBkg.GradientStops.Add(gra);
                BrushRowItemSelectedBkg.GradientStops.Add(gra1);

                BrushRowItemSelectedBkg.StartPoint = new Point(0, 0);
                BrushRowItemSelectedBkg.EndPoint = new Point(0, 1);

                BrushRowItemSelectedBkg.Freeze();
                gra.Freeze();
                gra1.Freeze();

                brushSelectedBkg = BrushRowItemSelectedBkg;
                valueBrushRowItemSelectedBkg = IoWPFPreferences.ColorSelected.Color.ToString();
            } else
                brushSelectedBkg = BrushRowItemSelectedBkg;
        }

        public static void CreateHeaderBkg(out Brush brushBkg) {
            if (BrushHeaderBkg == null || IoWPFPreferences.ColorBase.Color.ToString() != valueBrushHeaderBkg) {
                BrushHeaderBkg = new LinearGradientBrush();

                // A wider spread than the row item brush: ColorBase at 1.2 at the top, falling to
                // 0.8 at the bottom.
                var st = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorBase.Color, 1.2F);
                var st1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorBase.Color, 0.8F);

                var gra = new GradientStop(st, 0);
                var gra1 = new GradientStop(st1, 1);
                BrushHeaderBkg.GradientStops.Add(gra);
                BrushHeaderBkg.GradientStops.Add(gra1);

                BrushHeaderBkg.StartPoint = new Point(0, 0);
                BrushHeaderBkg.EndPoint = new Point(0, 1);

                BrushHeaderBkg.Freeze();
                gra.Freeze();
                gra1.Freeze();

                brushBkg = BrushHeaderBkg;
                valueBrushHeaderBkg = IoWPFPreferences.ColorBase.Color.ToString();
            } else
                brushBkg = BrushHeaderBkg;
        }

        public static void CreateHeaderSelectedBkg(out Brush brushSelectedBkg) {
            if (BrushHeaderSelectedBkg == null || IoWPFPreferences.ColorSelected.Color.ToString() != valueBrushHeaderSelectedBkg) {
                BrushHeaderSelectedBkg = new LinearGradientBrush();

                // Starts at factor 1 and ends at 0.9, a softer fall than the plain header brush.
                var st = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 1F);
                var st1 = IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorSelected.Color, 0.9F);

                var gra = new GradientStop(st, 0);
                var gra1 = new GradientStop(st1, 1);
                BrushHeaderSelectedBkg.GradientStops.Add(gra);
                BrushHeaderSelectedBkg.GradientStops.Add(gra1);

                BrushHeaderSelectedBkg.StartPoint = new Point(0, 0);
                BrushHeaderSelectedBkg.EndPoint = new Point(0, 1);

                BrushHeaderSelectedBkg.Freeze();
                gra.Freeze();
                gra1.Freeze();

                brushSelectedBkg = BrushHeaderSelectedBkg;
                valueBrushHeaderSelectedBkg = IoWPFPreferences.ColorSelected.Color.ToString();
            } else
                brushSelectedBkg = BrushHeaderSelectedBkg;
        }

        public static void CreateCardBkg(out Brush brushBkg) {
            if (BrushCardBkg == null || IoWPFPreferences.ColorBase.Color.ToString() != valueBrushCardBkg) {
                BrushCardBkg = new LinearGradientBrush();

                var st1 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0.3);
                var st2 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorBase.Color, 0.175);

                // The stops are swapped against the variable names: st2, the 0.175 shade, is the
                // top stop and st1, the 0.3 shade, the bottom one. This reverses their order in
                // the lower part of CreateBkg.
                var gra1 = new GradientStop(st2, 0);
                var gra2 = new GradientStop(st1, 1);
                BrushCardBkg.GradientStops.Add(gra1);
                BrushCardBkg.GradientStops.Add(gra2);

                BrushCardBkg.StartPoint = new Point(0, 0);
                BrushCardBkg.EndPoint = new Point(0, 1);

                BrushCardBkg.Freeze();
                gra1.Freeze();
                gra2.Freeze();

                brushBkg = BrushCardBkg;
                valueBrushCardBkg = IoWPFPreferences.ColorBase.Color.ToString();
            } else
                brushBkg = BrushCardBkg;
        }

        public static void CreateCardSelectedBkg(out Brush brushSelectedBkg) {
            // Same two-stop recipe as CreateCardBkg, keyed on ColorSelected instead of ColorBase.
            if (BrushCardSelectedBkg == null || IoWPFPreferences.ColorSelected.Color.ToString() != valueBrushCardSelectedBkg) {
                BrushCardSelectedBkg = new LinearGradientBrush();

                var st1 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0.3);
                var st2 = IoWPFColorUtils.ReColorSL(IoWPFPreferences.ColorSelected.Color, 0.175);

                var gra1 = new GradientStop(st2, 0);
                var gra2 = new GradientStop(st1, 1);
                BrushCardSelectedBkg.GradientStops.Add(gra1);
                BrushCardSelectedBkg.GradientStops.Add(gra2);

                BrushCardSelectedBkg.StartPoint = new Point(0, 0);
                BrushCardSelectedBkg.EndPoint = new Point(0, 1);

                BrushCardSelectedBkg.Freeze();
                gra1.Freeze();
                gra2.Freeze();

                brushSelectedBkg = BrushCardSelectedBkg;
                valueBrushCardSelectedBkg = IoWPFPreferences.ColorSelected.Color.ToString();
            } else
                brushSelectedBkg = BrushCardSelectedBkg;
        }

        #endregion
    }
}
