/*
 * Canvas that draws axis labels on a black background for the chosen ChartBreakdown. Day shows 24
 * hours with AM/PM tags, Month shows one label per day of Date's month with a weekday tag, and
 * Year shows 12 month names. Setting either property invalidates the canvas. Within each mode,
 * labels alternate between y 0 and y 10.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Globalization;
using WelroNex.WPF.Gui;

namespace SyviTia.Views.Components {
	public class ChartLabels : Canvas {

		#region VARS
		ChartBreakdown chartBreakdown = ChartBreakdown.Day;
		DateTime date = DateTime.Now;
		Point labelPosition;
		FormattedText formattedText;
		#endregion

		#region PROPS
		public ChartBreakdown ChartBreakdown {
			get { return chartBreakdown; }
			set { chartBreakdown = value; InvalidateVisual(); }
		}
		public DateTime Date {
			get { return date; }
			set { date = value; InvalidateVisual(); }
		}
		#endregion

		#region CONSTRUCTOR
		public ChartLabels() {

		}
		#endregion

		#region RENDER
		readonly string[] sMonthsFull = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
		readonly string[] sDaysShort = { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };
		protected override void OnRender(DrawingContext dc) {
			// Because of the &&, drawing is skipped only when both the width and the height are
			// below 4.
			if (ActualHeight < 4 && ActualWidth < 4) { return; }
			dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, ActualWidth, ActualHeight));

			// Flips after every label to switch between the two rows.
			bool t = false;
			int f = 0;
			double w = 0;
			int x, y;
			switch (ChartBreakdown) {
				case ChartBreakdown.Day:
					f = 20;
					for (int i = 0; i < 24; i++) {
						string s = i.ToString();
						// Hour 0 shows as 12, hours 13–23 as 1–11, and hours 1–12 unchanged. For
						// example, i 15 gives "3".
						if (i == 0) { s = "12"; }
						if (i > 12) { y = i - 12; s = y.ToString(); }
						formattedText = new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 10, Brushes.White);
						// Hours are spaced 20 apart, so hour 23 sits at x 460.
						labelPosition = new Point(i * f, t ? 10 : 0);
						dc.DrawText(formattedText, labelPosition);
						w = formattedText.Width;
						// The tag is drawn right after the number's measured width. It reads AM
						// below 12 and PM otherwise, in yellow for hours 7–17 and blue otherwise.
						formattedText = new FormattedText(i < 12 ? "AM" : "PM", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 7, i > 6 && i < 18 ? Brushes.LightGoldenrodYellow : Brushes.LightBlue);
						labelPosition = new Point(i * f + w, t ? 10 : 0);
						dc.DrawText(formattedText, labelPosition);
						t = !t;
					}
					break;
				case ChartBreakdown.Month:
					f = 16;
					// The label count follows the month. For example, February 2024 has 29 labels
					// at x 0 to 448, spaced 16 apart.
					for (int i = 0; i < DateTime.DaysInMonth(Date.Year, Date.Month); i++) {
						formattedText = new FormattedText((i + 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 10, Brushes.White);
						labelPosition = new Point(i * f, t ? 10 : 0);
						dc.DrawText(formattedText, labelPosition);
						w = formattedText.Width;
						x = dayOfWeekToIndex(new DateTime(Date.Year, Date.Month, i + 1).DayOfWeek);
						// Weekend days, at indices 0 and 6, are red.
						formattedText = new FormattedText(sDaysShort[x], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 7, x == 6 || x == 0 ? Brushes.Red : Brushes.LightGray);
						labelPosition = new Point(i * f + w, t ? 10 : 0);
						dc.DrawText(formattedText, labelPosition);
						t = !t;
					}
					break;
				case ChartBreakdown.Year:
					// Month names are spaced 40 apart, and no suffix is drawn.
					f = 40;
					for (int i = 0; i < 12; i++) {
						formattedText = new FormattedText(sMonthsFull[i], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, IoWPFPreferences.fontBold, 10, Brushes.White);
						labelPosition = new Point(i * f, t ? 10 : 0);
						dc.DrawText(formattedText, labelPosition);
						t = !t;
					}
					break;
				default: break;
			}
		}
		/// <summary>
		/// Maps to an index into sDaysShort that matches the enum's own numbering, with Sunday as
		/// 0.
		/// </summary>
		private static int dayOfWeekToIndex(DayOfWeek day) {
			switch (day) {
				case DayOfWeek.Sunday: return 0;
				case DayOfWeek.Monday: return 1;
				case DayOfWeek.Tuesday: return 2;
				case DayOfWeek.Wednesday: return 3;
				case DayOfWeek.Thursday: return 4;
				case DayOfWeek.Friday: return 5;
				case DayOfWeek.Saturday: return 6;
				default: return 0;
			}
		}
		#endregion

	}
}
