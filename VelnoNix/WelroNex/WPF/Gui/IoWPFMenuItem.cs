/*
 * Renders a menu item as a slate gray line down each side and a faint dark wash over its whole
 * area, using one frozen pen and one frozen brush shared by all instances.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using WelroNex.WPF.Gfx;

namespace WelroNex.WPF.Gui
{
    public class IoWPFMenuItem : MenuItem
    {
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // Each side line runs one pixel past the top and bottom edges.
            dc.DrawLine(pen, new Point(0, -1), new Point(0, this.ActualHeight + 1));
            dc.DrawLine(pen, new Point(this.ActualWidth, -1), new Point(this.ActualWidth, this.ActualHeight + 1));

            dc.DrawRectangle(brush, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }

        public static Pen pen = new Pen(Brushes.SlateGray, 1).GetAsFrozen() as Pen;
        public static SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(17,0,0,0)).GetAsFrozen() as SolidColorBrush;
    }
}
