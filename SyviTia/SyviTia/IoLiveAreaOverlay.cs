/*
 * Canvas laid over an IoLiveAreaChart. Update eases a peak label toward the chart's MaxPos. It
 * then hands the label's move and text to Runtime.SyncAndWait and invalidates when the chart is
 * expanded. OnRender then draws the horizontal lines for the CPU, upload and download averages.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using WelroNex.WPF.Gui;

namespace SyviTia {
	public class IoLiveAreaOverlay : Canvas {

		IoLiveAreaChart chart;

		#region VARS
		double w, h, ratioCpuH, ratioH, ratioW, pos;
		OverlayText text = new OverlayText();
		Point iPos = new Point(0, 0);   // Position for maxValue
		#endregion

		public IoLiveAreaOverlay(IoLiveAreaChart chart) {
			this.chart = chart;
			text.HorizontalAlignment = HorizontalAlignment.Left;
			text.VerticalAlignment = VerticalAlignment.Top;
			Children.Add(text);
		}

		public void Update() {
			w = ActualWidth;
			h = ActualHeight;

			// Before layout gives the canvas a size, nothing is computed.
			if (w < 1 || h < 1) { return; }

			ratioCpuH = h / 100;
			ratioH = h / chart.MaxValue;
			ratioW = w / 400;

			// Positions are counted from the right. For example, width 200 gives ratioW 0.5, and
			// MaxPos 100 maps to x 150.
			pos = (400 - chart.MaxPos) * ratioW;
			iPos.X = Animation.smoothMove1(iPos.X, pos);

			Runtime.SyncAndWait((p) => {
				text.SetValue(Canvas.LeftProperty, iPos.X);
				text.Text = Math.Round(chart.MaxVal, 1) + " Kb/s";
				if (chart.IsExpanded) { InvalidateVisual(); }
			});
		}

		protected override void OnRender(DrawingContext dc) {
			// Render avr line
			if (chart.IsExpanded) {
				w = ActualWidth;
				h = ActualHeight;
				if (w < 1 || h < 1) { return; }

				// The CPU average uses a fixed 0–100 axis, while the up and down averages use
				// chart.MaxValue. For example, height 80 and AvrCpu 25 give y 60.
				ratioCpuH = h / 100;
				ratioH = h / chart.MaxValue;
				ratioW = w / 400;

				dc.DrawLine(IoLiveAreaChart.PenCp, new Point(0, h - (chart.AvrCpu * ratioCpuH)), new Point(w, h - (chart.AvrCpu * ratioCpuH)));
				dc.DrawLine(IoLiveAreaChart.PenUp, new Point(0, h - (chart.AvrUp * ratioH)), new Point(w, h - (chart.AvrUp * ratioH)));
				dc.DrawLine(IoLiveAreaChart.PenDn, new Point(0, h - (chart.AvrDn * ratioH)), new Point(w, h - (chart.AvrDn * ratioH)));
			}
		}

		/// <summary>
		/// Applies the same right-to-left mapping and easing as Update, but draws the outlined text
		/// straight into the context.
		/// </summary>
		private void renderMaxValue(DrawingContext dc, double pos, double value) {
			pos = (400 - pos) * ratioW;
			iPos.X = Animation.smoothMove1(iPos.X, pos);
			dc.DrawTextOutlined(Math.Round(value, 1) + " Kb/s", IoWPFPreferences.fontBold, 10, iPos, Brushes.White, Brushes.Black);
		}
	}
}
