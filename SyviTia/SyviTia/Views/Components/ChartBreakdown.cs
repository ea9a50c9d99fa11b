/*
 * A day, month or year breakdown, and two right-side corner positions.
 */
namespace SyviTia.Views.Components
{
	public enum ChartBreakdown
	{
		Day = 1,
		Month = 2,
		Year = 3,
	}
	public enum Position
	{
		TopRight = 0,
		BottomRight = 1,
	}
}
