/*
 * Draws a tab as a path with rounded top corners a quarter of the height in size and bottom flares
 * that reach half the height past each side. DrawBackground, DrawHover and DrawTheBorder override
 * the base control's drawing steps, and each rebuilds the path through getGeometry. A selected tab
 * is one unit taller, is filled with the selected brush and gets a drop shadow. An unselected tab
 * gets an extra shade and a bottom line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gui
{
    public class IoWPFTab : IoWPFButton
    {

        #region internal objects

        /// <summary>
        /// Frozen so that a single effect instance is shared by every tab.
        /// </summary>
        public static readonly DropShadowEffect ShadowEffect = new DropShadowEffect
        {
            ShadowDepth = 1,
            BlurRadius = 5,
            Color = Color.FromArgb(0x66, 0x00, 0x00, 0x00),
            Opacity = 0.5,
            RenderingBias = RenderingBias.Quality,
            Direction = 90,
        }.GetAsFrozen()
            as DropShadowEffect;

        public static readonly Pen PenShadowBottom =
            new Pen(IoWPFPreferences.BrushShadowInvers, 1);

        private PathGeometry pgOp;
        private PathFigure pf;
        private PathSegment ps;
        #endregion

        #region constructor
        public IoWPFTab()
        {
            Selectable = true;
            RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);
            // Left off because the bottom flares extend to -supb and rw + supb, outside the
            // control's bounds.
            ClipToBounds = false;
        }
        #endregion

        /// <summary>
        /// Rebuilt on each call from the current size and Selected. For an unselected tab 20 high:
        /// rh = 20, supc = 5, supb = 10. The figure starts at (-10, 20), curves up to (0, 5),
        /// rounds to (5, 0), runs to (rw - 5, 0), rounds to (rw, 5) and flares out to (rw + 10,
        /// 20).
        /// </summary>
        private PathGeometry getGeometry()
        {
            double rh = ActualHeight + (Selected ? 1 : 0);
            double supc = rh * 0.25;
            double supb = rh * 0.5;
            double rw = ActualWidth;

            pgOp = new PathGeometry();
            pf = new PathFigure();

            pf.StartPoint = new Point(-supb, rh);
            ps = new ArcSegment(new Point(0, supc), new Size(supb, rh - supc), 0, false, SweepDirection.Counterclockwise, true);
            ps.Freeze();
            pf.Segments.Add(ps);

            ps = new ArcSegment(new Point(supc, 0), new Size(supc, supc), 0, false, SweepDirection.Clockwise, true);
            ps.Freeze();
            pf.Segments.Add(ps);

            ps = new LineSegment(new Point(rw - supc, 0), true);
            ps.Freeze();
            pf.Segments.Add(ps);

            ps = new ArcSegment(new Point(rw, 0 + supc), new Size(supc, supc), 0, false, SweepDirection.Clockwise, true);
            ps.Freeze();
            pf.Segments.Add(ps);

            ps = new ArcSegment(new Point(rw + supb, rh), new Size(supb, rh - supc), 0, false, SweepDirection.Counterclockwise, true);
            ps.Freeze();
            pf.Segments.Add(ps);

            pf.Freeze();

            pgOp.Figures.Add(pf);
            pgOp.Freeze();

            // Returns a flattened copy, with the arcs turned into line segments.
            return pgOp.GetFlattenedPathGeometry();
        }

        #region graphic specification

        protected override void DrawBackground(DrawingContext dc,
            ref Rect fillBounds, ref Rect borderBounds)
        {
            dc.DrawGeometry(
                Selected ? brushSelectedBkg : brushBkg,
                null, getGeometry());

            if (!Selected)
            {
                dc.DrawGeometry(
                IoWPFPreferences.BrushShadowInvers
                , null, getGeometry());

                // Effect is set while drawing, so the shadow follows Selected at each redraw.
                Effect = null;
            }
            else
            {
                Effect = ShadowEffect;
            }
        }

        protected override void DrawHover(DrawingContext dc,
            ref Rect fillBounds, ref Rect borderBounds)
        {
            dc.DrawGeometry(brushHover, null, getGeometry());
        }

        protected override void DrawTheBorder(DrawingContext dc,
            ref Rect fillBounds, ref Rect borderBounds)
        {
            dc.DrawGeometry(null,
                new Pen(IsFocused ? brushBorderFocused : brushBorder, 1).GetAsFrozen() as Pen,
                getGeometry()
                );

            if (!Selected)
            {
                
                dc.DrawGeometry(null, 
                    PenShadowBottom,
                    getGeometry()
                   );
            }
        }
        #endregion
    }
}
