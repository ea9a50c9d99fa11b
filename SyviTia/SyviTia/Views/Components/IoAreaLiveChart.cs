/*
 * Canvas showing a rolling area chart of the last 150 samples, with the newest at the right edge.
 * AddValue pushes a sample, drops the oldest and recomputes the peak and sum. If the canvas is
 * visible and no redraw is pending, it queues one InvalidateVisual through Runtime.Sync. OnRender
 * rebuilds the whole path, fills and outlines it, and draws an average line when expanded. It then
 * labels the newest peak with its value and Unit, and finally clears the pending flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using WelroNex.WPF.Gui;

namespace SyviTia.Views.Components {
	public class IoAreaLiveChart : Canvas, IDisposable {

		#region INIT
		/// <summary>
		/// Only detaches the Loaded handler.
		/// </summary>
		public void Dispose() {
			Loaded -= IoAreaLiveChart_Loaded;
		}
		static readonly SolidColorBrush brushBkg = new SolidColorBrush(Color.FromArgb(110, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;
		static readonly SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(110, 162, 255, 0)).GetAsFrozen() as SolidColorBrush;
		static readonly Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 162, 255, 0)).GetAsFrozen() as SolidColorBrush, 1).GetAsFrozen() as Pen;
		static readonly Pen penBorder = new Pen(new SolidColorBrush(Color.FromArgb(110, 0, 0, 0)).GetAsFrozen() as SolidColorBrush, 1).GetAsFrozen() as Pen;

		/// <summary>
		/// The sample count is fixed. createData fills it with zeros so that the first RemoveAt has
		/// an item to drop.
		/// </summary>
		const int RESOLUTION = 150;
		#endregion

		#region VARS
		List<double> liveData = new List<double>();
		double sum = 0;
		double avr = 0;
		/// <summary>
		/// Set when a redraw is queued and cleared at the end of OnRender, so samples arriving in
		/// between share one redraw.
		/// </summary>
		bool isRendering = false;
		string unit = "";

		PathGeometry pgOp;
		PathFigure pf;
		PathSegment ps;
		double w, h, ratioCpuH, ratioH, ratioW, pos;  // Dynamic render vars
		bool isMaxPositioned = false;
		double maxPos = 0;
		double maxVal = 0;

		Point iPos = new Point(0, 0);   // Position for maxValue
		#endregion

		#region PROPS
		public double MaxValue { get; set; }
		/// <summary>
		/// A replacement list must hold at least RESOLUTION items, or RemoveAt in AddValue throws.
		/// </summary>
		public List<double> LiveData {
			get { return liveData; }
			set { liveData = value; }
		}
		public string Unit {
			get { return unit; }
			set { unit = value; }
		}
		public bool IsExpanded { get; set; }
		#endregion

		#region CONSTRUCTOR
		public IoAreaLiveChart() {
			createData();
			Loaded += new RoutedEventHandler(IoAreaLiveChart_Loaded);
		}
		void IoAreaLiveChart_Loaded(object sender, RoutedEventArgs e) {
			// Starts the label at the right edge; renderMaxValue overwrites it on each render.
			iPos.X = ActualWidth;
		}
		void createData() {
			for (int i = 0; i < RESOLUTION; i++) {
				LiveData.Add(0);
			}
		}
		#endregion

		#region ADD
		// Add value from data funnel
		public void AddValue(double val) {
			// Reset so the scan below finds the new peak. If no sample is positive, the peak stays
			// 0.
			MaxValue = 0;
			LiveData.Insert(0, val);
			// After the insert the list holds 151 items, so this removes the oldest sample at 150;
			// the count stays at 150.
			LiveData.RemoveAt(RESOLUTION);

			sum = 0;
			LiveData.ForEach(p => { if (p > MaxValue) { MaxValue = p; }; sum += p; });
			// Divides by the fixed count. For example, a sum of 300 gives an average of 2.
			avr = sum / RESOLUTION;

			// Redraw
			if (IsVisible) {
				if (!isRendering) {
					isRendering = true;
					Runtime.Sync((p) => {
						InvalidateVisual();
					});
				} else {
					Console.WriteLine("DETAIL Skip Rendereing");
				}
			}
		}
		#endregion

		#region RENDER
		protected override void OnRender(DrawingContext dc) {
			// Render chart
			w = ActualWidth;
			h = ActualHeight;
			if (w < 1 || h < 1) { return; }

			ratioCpuH = h / 100;
			// A zero peak draws every sample on the baseline.
			ratioH = MaxValue > 0 ? h / MaxValue : 0;
			ratioW = w / RESOLUTION;

			pgOp = new PathGeometry();
			// Starts at the bottom-right and walks left by ratioW per sample. For example, width
			// 300 gives ratioW 2, so the oldest sample sits at x 2. The closing segments go to
			// (0,h) and then back to (w,h).
			pf = new PathFigure() { StartPoint = new Point(w, h) };
			pos = w;

			isMaxPositioned = false;
			maxPos = 0;
			maxVal = 0;
			// Lines
			liveData.ForEach(p => {
				ps = new LineSegment(new Point(pos, h - (p * ratioH)), true);
				ps.Freeze();
				pf.Segments.Add(ps);
				// Only the first match, which is the newest sample at the peak, sets the label
				// position.
				if (!isMaxPositioned && p == MaxValue) {
					isMaxPositioned = true;
					maxPos = pos;
					maxVal = p;
				}
				pos -= ratioW;
			});
			ps = new LineSegment(new Point(0, h), true);
			ps.Freeze();
			pf.Segments.Add(ps);
			ps = new LineSegment(new Point(w, h), true);
			ps.Freeze();
			pf.Segments.Add(ps);
			pf.Freeze();
			pgOp.Figures.Add(pf);
			pgOp.Freeze();

			dc.DrawRectangle(brushBkg, null, new Rect(0, 0, w, h));
			dc.DrawGeometry(brush, null, pgOp.GetFlattenedPathGeometry());
			dc.DrawGeometry(null, pen, pgOp.GetFlattenedPathGeometry());

			if (IsExpanded) {
				// The average is plotted on a fixed 0–100 scale. For example, height 50 and
				// average 20 give y 40.
				dc.DrawLine(pen, new Point(0, h - (avr * ratioCpuH)), new Point(w, h - (avr * ratioCpuH)));
			}
			dc.DrawRectangle(null, penBorder, new Rect(0, 0, w, h));
			renderMaxValue(dc, maxPos, maxVal);

			base.OnRender(dc);

			isRendering = false;
		}

		private void renderMaxValue(DrawingContext dc, double pos, double value) {
			// The label's y stays 0, so it sits at the top above the peak's x.
			iPos.X = pos;
			dc.DrawTextOutlined(Math.Round(value, 1) + " " + Unit, IoWPFPreferences.fontBold, 10, iPos, Brushes.White, Brushes.Black);
		}
		#endregion

	}
}
