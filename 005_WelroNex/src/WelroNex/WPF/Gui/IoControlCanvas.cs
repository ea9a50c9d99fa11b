using System.Windows.Controls;
using System;

namespace WelroNex.WPF.Gui
{
    //Canvas that follows the control background color of the preferences
    public class IoControlCanvas : Canvas
    {
        public IoControlCanvas()
        {
            // The static event keeps this canvas reachable for as long as the handler stays
            // subscribed, and it is never unsubscribed.
            IoWPFPreferences.ColorsChanged += IoGfxPreferences_ColorControlChanged;
            // Applies the current color right away instead of waiting for the first change.
            IoGfxPreferences_ColorControlChanged(null, null);
        }

        void IoGfxPreferences_ColorControlChanged(object sender, EventArgs e)
        {
            this.Background = IoWPFPreferences.ColorControlBkg;
            this.InvalidateVisual();
        }
    }
}
