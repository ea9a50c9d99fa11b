/*
 * Draws a small rounded dark tab with an icon, and Position picks the shape and icon: TopRight
 * shows Settings.png, BottomRight shows H_Resize.png. Setting Position invalidates the visual so
 * OnRender rebuilds the path. The control sits at half opacity and is fully opaque while hovered.
 * It captures the mouse from press to release, so it keeps getting mouse events when the pointer
 * leaves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace SyviTia.Views.Components
{
    public class ToolOverlayBkg : UserControl
    {
        /// <summary>
        /// Full tab height. MIN_H2 is half of it and splits the control into a top band (y 0 to 13)
        /// and a bottom band (y 13 to 26). W is the tab width.
        /// </summary>
        private const double MIN_H = 26;
        private const double MIN_H2 = 13;
        private const double W = 30.0;
        private Position position;
        private PathGeometry pgOp;
        private PathFigure pf;
        private PathSegment ps;
        public Position Position
        {
            get { return position; }
            set
            {
                position = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// The brushes are frozen, so every control shares these static instances without change
        /// tracking. brushNull has alpha 2, which makes it nearly invisible.
        /// </summary>
        private static readonly SolidColorBrush brushBkg = (SolidColorBrush)new SolidColorBrush(Color.FromArgb(150, 0, 0, 0)).GetAsFrozen();
        private static readonly SolidColorBrush brushNull = (SolidColorBrush)new SolidColorBrush(Color.FromArgb(2, 0, 0, 0)).GetAsFrozen();
        private static readonly Pen pen = new Pen((Brush)new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)).GetAsFrozen(), 0.5);

        public ToolOverlayBkg()
        {
            this.Opacity = 0.5;
        }
        
        protected override void OnRender(DrawingContext dc)
        {
            pgOp = new PathGeometry();

			// TopRight traces a closed shape: top edge from (0,0) to (17,0), a clockwise radius-12
			// arc down to (30,12), back along y=12 to (13,12), then a counterclockwise arc up to
			// the start.
			switch (Position) {
			case Position.TopRight:
                pf = new PathFigure() { StartPoint = new Point(0, 0) };
                ps = new LineSegment(new Point(W - 13, 0), true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
				ps = new ArcSegment(new Point(W, 12), new Size(12, 12), 0, false, SweepDirection.Clockwise, true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
                ps = new LineSegment(new Point(MIN_H2, 12), true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
				ps = new ArcSegment(new Point(0, 0), new Size(12, 12), 0, false, SweepDirection.Counterclockwise, true);
                ps.Freeze();
                pf.Segments.Add(ps);

                // The near-transparent rectangle paints the whole top band, so WPF hit testing
                // counts the full band and not just the dark shape.
                dc.DrawRectangle(brushNull, null, new Rect(0, 0, W, MIN_H2));
                break;

			case Position.BottomRight:
                // BottomRight is the same shape mirrored into the bottom band. It starts at
                // (13,14), one pixel below the band edge, and its lower edge runs along y=26.
                pf = new PathFigure() { StartPoint = new Point(MIN_H2, MIN_H2 + 1) };
                ps = new LineSegment(new Point(W, MIN_H2+1), true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
				ps = new ArcSegment(new Point(W - 13, MIN_H), new Size(12, 12), 0, false, SweepDirection.Clockwise, true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
                ps = new LineSegment(new Point(0, MIN_H), true);
                ps.Freeze();
                pf.Segments.Add(ps);
				
				ps = new ArcSegment(new Point(MIN_H2, MIN_H2 + 1), new Size(12, 12), 0, false, SweepDirection.Counterclockwise, true);
                ps.Freeze();
                pf.Segments.Add(ps);

                dc.DrawRectangle(brushNull, null, new Rect(0, MIN_H2, W, MIN_H2));
                break;
			}

            pf.Freeze();
            pgOp.Figures.Add(pf);
            pgOp.Freeze();
            dc.DrawGeometry(brushBkg, null, pgOp.GetFlattenedPathGeometry());

            switch (this.Position)
            {
            case Position.TopRight:
                dc.DrawImage(App.CreateBitmapImage("Settings.png"), new Rect(6, 0, MIN_H, 12));
                break;
            case Position.BottomRight:
                dc.DrawImage(App.CreateBitmapImage("H_Resize.png"), new Rect(6, 14, MIN_H, 12));
                break;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this.Opacity = 1.0;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.Opacity = 0.5;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            e.MouseDevice.Capture(this);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            e.MouseDevice.Capture(null);
            base.OnMouseUp(e);
        }
    }
}
