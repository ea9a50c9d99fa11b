/*
 * Draws a splitter as a gradient that fades from clear edges to a darker middle and fills its
 * whole area. The brush is picked by the class's own Orientation property, not by GridSplitter's
 * resize settings. It comes from one of two static brushes that are built lazily, frozen and
 * shared by every splitter. The instance follows the static ColorsChanged event while it is
 * loaded.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace WelroNex.WPF.Gui
{
    public class IoWPFGridSplitter : GridSplitter
    {
        /// <summary>
        /// Defaults to Horizontal, the first enum value, so a splitter whose Orientation is never
        /// set uses BrushHorizontal.
        /// </summary>
        private Orientation orientation;

        private static LinearGradientBrush brushVertical;
        private static LinearGradientBrush brushHorizontal;

        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                // Forces OnRender to run again so the brush matches the new orientation.
                InvalidateVisual();
            }
        }

        public IoWPFGridSplitter()
        {
            setColors();
            // Follows the static event only while loaded, so the preferences keep no removed
            // splitter alive.
            Loaded += (s, e) => { IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged; IoWPFPreferences.ColorsChanged +=
                new EventHandler(IoWPFPreferences_ColorsChanged); setColors(); };
            Unloaded += (s, e) => IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;

            // Clears the background so the gradient drawn in OnRender is the visible fill.
            Background = null;
        }

        private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        private void setColors()
        {
        }

        /// <summary>
        /// Runs from top to bottom: transparent at both edges and black at alpha 100 of 255 in the
        /// middle. It is frozen so the single instance can be shared, and assigning null makes the
        /// next read rebuild it.
        /// </summary>
        public static LinearGradientBrush BrushVertical
        {
            get
            {
                if (brushVertical == null)
                {
                    brushVertical = new LinearGradientBrush();
                    Color c0 = Color.FromArgb(0, 0, 0, 0);
                    Color c25 = Color.FromArgb(100, 0, 0, 0);
                    GradientStop gs0 = new GradientStop(c0, 0);
                    GradientStop gs125 = new GradientStop(c25, 0.5);
                    GradientStop gs225 = new GradientStop(c0, 1);
                    brushVertical.StartPoint = new Point(0, 0);
                    brushVertical.EndPoint = new Point(0, 1);
                    brushVertical.GradientStops.Add(gs0);
                    brushVertical.GradientStops.Add(gs125);
                    brushVertical.GradientStops.Add(gs225);
                    brushVertical.Freeze();
                }

                return brushVertical;
            }
            set { brushVertical = value; }
        }

        /// <summary>
        /// Runs from left to right, with faint white edges at alpha 20 around the same black
        /// middle; as with BrushVertical, a value assigned here replaces it for every splitter.
        /// </summary>
        public static LinearGradientBrush BrushHorizontal
        {
            get
            {
                if (brushHorizontal == null)
                {
                    brushHorizontal = new LinearGradientBrush();
                    Color c0 = Color.FromArgb(20, 255, 255, 255);
                    Color c25 = Color.FromArgb(100, 0, 0, 0);
                    GradientStop gs0 = new GradientStop(c0, 0);
                    GradientStop gs125 = new GradientStop(c25, 0.5);
                    GradientStop gs225 = new GradientStop(c0, 1);
                    brushHorizontal.StartPoint = new Point(0, 0);
                    brushHorizontal.EndPoint = new Point(1, 0);
                    brushHorizontal.GradientStops.Add(gs0);
                    brushHorizontal.GradientStops.Add(gs125);
                    brushHorizontal.GradientStops.Add(gs225);
                    brushHorizontal.Freeze();
                }

                return brushHorizontal;
            }
            set { brushHorizontal = value; }
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Skips drawing when either dimension is below one unit, for example before the first
            // layout pass, when both are 0.
            if (ActualWidth < 1 || ActualHeight < 1)
            {
                return;
            }

            switch (Orientation)
            {
                case Orientation.Horizontal:
                    dc.DrawRectangle(BrushHorizontal, null,
                        new Rect(0, 0, ActualWidth, ActualHeight));
                    break;

                case Orientation.Vertical:
                    dc.DrawRectangle(BrushVertical, null,
                        new Rect(0, 0, ActualWidth, ActualHeight));
                    break;
            }

            // Called last, so anything the base draws lies above the gradient.
            base.OnRender(dc);
        }

    }
}
