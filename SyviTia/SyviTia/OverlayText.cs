/*
 * Draws one string as bold 10-point white text with a black outline, placed at its top-left, and
 * redraws only when the text changes.
 */
using System.Windows.Media;
using WelroNex.WPF.Gui;
using System.Windows;

namespace SyviTia {
	public class OverlayText : FrameworkElement {

		string text = "";
		public string Text {
			get { return text; }
			set {
				// Setting an equal value skips the redraw.
				if (value == text) { return; }
				text = value;
				InvalidateVisual();
			}
		}
		
		protected override void OnRender(DrawingContext dc) {
			dc.DrawTextOutlined(text, IoWPFPreferences.fontBold, 10, new Point(0, 0), Brushes.White, Brushes.Black);
		}
	}
}
