/*
 * Grid that paints its own background, which is rebuilt from the current size on every render. It
 * draws a 26-high bar with round ends across the top. When the grid is taller than 40, it also
 * draws a curved panel below the bar. Both shapes use one static brush chosen from
 * IoWPFPreferences. Each instance rebuilds that brush on color or glass changes, so every MainBkg
 * draws with whichever brush was set last.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using WelroNex.WPF.Gui;

namespace SyviTia {
	public class MainBkg : Grid {

		const double MIN_H = 26;
		const double MIN_H2 = 13;

		/// <summary>
		/// This field is static, so a handler in any instance replaces it for all instances.
		/// </summary>
		static SolidColorBrush brushBkg = new SolidColorBrush(Color.FromArgb(50, 100, 100, 100)).GetAsFrozen() as SolidColorBrush;

		PathGeometry pgOp;
		PathFigure pf;
		PathSegment ps;
		static readonly Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)).GetAsFrozen() as SolidColorBrush, 1);

		public PathGeometry Path;

		double w, h;

		public MainBkg() {
			// The static events are followed only while loaded, so they hold no removed background.
			Loaded += (s, e) => {
				IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
				IoWPFPreferences.AeroGlassCompositionChanged += new EventHandler(IoWPFPreferences_AeroGlassCompositionChanged);
				IoWPFPreferences_ColorsChanged(null, null);
			};
			Unloaded += (s, e) => {
				// Removal works with a fresh delegate because delegates compare equal by target
				// and method.
				IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
				IoWPFPreferences.AeroGlassCompositionChanged -= new EventHandler(IoWPFPreferences_AeroGlassCompositionChanged);
			};
			// Sets the brush before the first load. The Loaded handler sets it again after
			// subscribing.
			IoWPFPreferences_ColorsChanged(null, null);
		}

		void IoWPFPreferences_AeroGlassCompositionChanged(object sender, EventArgs e) {
			IoWPFPreferences_ColorsChanged(null, null);
		}

		void IoWPFPreferences_ColorsChanged(object sender, EventArgs e) {
			if (IoWPFPreferences.UseAeroGlass) {
				brushBkg = new SolidColorBrush(Color.FromArgb(50, 100, 100, 100)).GetAsFrozen() as SolidColorBrush;
			} else {
				Color clr = IoWPFPreferences.ColorFormBkg.Color;
				// Takes alpha from the preference color and rereads its red, green and blue, then
				// freezes the result.
				brushBkg = new SolidColorBrush(Color.FromArgb(clr.A, IoWPFPreferences.ColorFormBkg.Color.R, IoWPFPreferences.ColorFormBkg.Color.G, IoWPFPreferences.ColorFormBkg.Color.B)).GetAsFrozen() as SolidColorBrush;
			}
			InvalidateVisual();
		}

		protected override void OnRender(DrawingContext dc) {
			// Render path
			w = ActualWidth;
			h = ActualHeight;
			// Below 25 in either dimension, nothing is drawn and base.OnRender is not reached.
			if (w < 25 || h < 25) { return; };

			pgOp = new PathGeometry();
			pf = new PathFigure() { StartPoint = new Point(MIN_H2, 0) };
			ps = new LineSegment(new Point(w - MIN_H2, 0), true);
			ps.Freeze();
			pf.Segments.Add(ps);
			// Each end arc has radius 13, which joins y 0 to y 26 as a half circle.
			ps = new ArcSegment(new Point(w - MIN_H2, MIN_H), new Size(MIN_H2, MIN_H2), 0, false, SweepDirection.Clockwise, true);
			ps.Freeze();
			pf.Segments.Add(ps);
			// The bottom edge is stroked only when the control is no taller than the bar itself.
			ps = new LineSegment(new Point(MIN_H2, MIN_H), h <= MIN_H);
			ps.Freeze();
			pf.Segments.Add(ps);
			ps = new ArcSegment(new Point(MIN_H2, 0), new Size(MIN_H2, MIN_H2), 0, false, SweepDirection.Clockwise, true);
			ps.Freeze();
			pf.Segments.Add(ps);
			pf.Freeze();
			pgOp.Figures.Add(pf);
			pgOp.Freeze();

			// Flattening turns the arcs into line segments before the fill and outline are drawn.
			dc.DrawGeometry(brushBkg, pen, pgOp.GetFlattenedPathGeometry());

			// Draw panel
			if (h > 40) {
				drawPanel(dc);
			}

			base.OnRender(dc);
		}

		private void drawPanel(DrawingContext dc) {
			// These locals shadow the fields, with the same values read again.
			double w = ActualWidth;
			double h = ActualHeight;

			pgOp = new PathGeometry();
			pf = new PathFigure() { StartPoint = new Point(MIN_H2, MIN_H) };
			ps = new LineSegment(new Point(w - MIN_H2, MIN_H), false);
			ps.Freeze();
			pf.Segments.Add(ps);
			// The panel starts at the bar's bottom with an unstroked top edge. Its side arcs have
			// radius 13 across and (h − 26)/2 down; for example, h 100 gives 37. The wide bottom
			// arc uses width w − 26 and height 52.
			ps = new ArcSegment(new Point(w - MIN_H2, h - 0), new Size(MIN_H2, (h - 0 - MIN_H) * 0.5), 0, false, SweepDirection.Counterclockwise, true);
			ps.Freeze();
			pf.Segments.Add(ps);
			ps = new ArcSegment(new Point(MIN_H2, h - 0), new Size(w - MIN_H, 52), 0, false, SweepDirection.Clockwise, true);
			ps.Freeze();
			pf.Segments.Add(ps);
			ps = new ArcSegment(new Point(MIN_H2, MIN_H), new Size(MIN_H2, (h - 0 - MIN_H) * 0.5), 0, false, SweepDirection.Counterclockwise, true);
			ps.Freeze();
			pf.Segments.Add(ps);
			pf.Freeze();
			pgOp.Figures.Add(pf);
			pgOp.Freeze();

			dc.DrawGeometry(brushBkg, pen, pgOp.GetFlattenedPathGeometry());
		}
	}
}
