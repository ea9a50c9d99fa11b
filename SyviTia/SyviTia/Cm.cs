/*
 * A UserControl holding popup-style placement, offset, alignment and open-state settings as plain
 * auto-properties, which store values only and raise no change notification or layout update.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SyviTia
{
	public class Cm : UserControl
    {
		public UIElement PlacementTarget { get; set; }
		public double VerticalOffset { get; set; }
		public double HorizontalOffset { get; set; }
		public Rect PlacementRectangle { get; set; }
		public PlacementMode Placement { get; set; }
		public bool StaysOpen { get; set; }
		public CustomPopupPlacementCallback CustomPopupPlacementCallback { get; set; }
		public bool IsOpen { get; set; }
		public VerticalAlignment VerticalContentAlignment { get; set; }
		public HorizontalAlignment HorizontalContentAlignment { get; set; }
	}
}
