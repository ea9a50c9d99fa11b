/*
 * Draws a separator line one unit thick across the middle of its area, horizontal or vertical, in
 * IoWPFPreferences.ColorBase. It redraws when Orientation is set or when ColorsChanged fires, and
 * it listens to ColorsChanged only between Loaded and Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
    public class IoWPFSeperator : FrameworkElement
    {
        public void Dispose()
        {
            // Removing a handler that is not subscribed does nothing, so Dispose can run on both
            // Loaded and Unloaded.
            IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;
        }

        private Orientation orientation;
        public Orientation Orientation
        {
            set
            {
                orientation = value;
                // This is a plain property, not a dependency property, so the setter must request
                // a new render itself.
                InvalidateVisual();
            }
            get { return orientation; }
        }

        public IoWPFSeperator()
        {
            setColors();
            // Subscribed while loaded; Unloaded calls Dispose, so a removed separator is not held.
            Loaded += (s, e) => { Dispose(); IoWPFPreferences.ColorsChanged += IoWPFPreferences_ColorsChanged; setColors(); };
            Unloaded += (s, e) => Dispose();
        }

        void IoWPFPreferences_ColorsChanged(object sender, System.EventArgs e)
        {
            setColors();
        }

        void setColors()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (ActualWidth < 1 || ActualHeight < 1) { return; }

            switch (orientation)
            {
                case Orientation.Horizontal:
                    // For a height of 10, the line is drawn at y 5 across the full width.
                    dc.DrawRectangle(IoWPFPreferences.ColorBase, null, new Rect(0, ActualHeight * 0.5, ActualWidth, 1));
                    break;
                case Orientation.Vertical:
                    dc.DrawRectangle(IoWPFPreferences.ColorBase, null, new Rect(ActualWidth * 0.5, 0, 1, ActualHeight));
                    break;
            }
        }
    }
}
