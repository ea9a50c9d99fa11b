/*
 * Holds a closed area path in a 400-by-1 unit space, with a parallel list of 400 zero samples.
 * Init must run once before Update or GetGeometry. Each Update moves one of the 400 top points,
 * and the geometry is drawn through the shared Scale transform.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace SyviTia {
	public class IoLiveAreaBar {
		#region VARS
		public List<double> LiveData = new List<double>();
		public ScaleTransform Scale = new ScaleTransform(1, 1);
		double ratioH;
		#endregion

		#region PROPS
		private double maxValue = 0;
		public double MaxValue {
			get { return maxValue; }
			set {
				// Zero is replaced by 0.00001 so the division never fails. For example, MaxValue
				// 50 gives ratioH 0.02.
				ratioH = 1 / (value == 0 ? 0.00001D : value);
				maxValue = value;
			}
		}
		#endregion

		#region GEOMETRY
		PathGeometry pg;
		PathFigure pf;
		PathSegment ps;
		public void Init() {
			// Init geometry

			pg = new PathGeometry();
			pf = new PathFigure() { StartPoint = new System.Windows.Point(0, 1) };
			// The first segment runs along the baseline y = 1 and is frozen, because it never
			// moves.
			ps = new LineSegment(new System.Windows.Point(400, 1), true);
			ps.Freeze();
			pf.Segments.Add(ps);

			// The movable top points start at y 0 and run from x 0 to 399.
			for (int i = 0; i < 400; i++) {
				ps = new LineSegment(new System.Windows.Point(i, 0), true);
				pf.Segments.Add(ps);
				LiveData.Add(0);
			}

			ps = new LineSegment(new System.Windows.Point(0, 1), true);
			ps.Freeze();
			pf.Segments.Add(ps);

			pg.Figures.Add(pf);
			pg.Transform = Scale;
		}
		/// <summary>
		/// Segment 0 is the baseline, so index 0 maps to segment 1 at x 399. With MaxValue 50, a
		/// value of 25 lands at y 0.5.
		/// </summary>
		public void Update(int index, double value) {
			((LineSegment)pf.Segments[index + 1]).Point = new System.Windows.Point(400 - index - 1, 1 - (value * ratioH));
		}
		public PathGeometry GetGeometry() {
			return pg;
		}
		#endregion
	}
}
