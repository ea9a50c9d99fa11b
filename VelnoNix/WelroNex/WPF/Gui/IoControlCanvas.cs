using System.Windows.Controls;
using System;

namespace WelroNex.WPF.Gui
{
    //Canvas that follows the control background color of the preferences
    public class IoControlCanvas : Canvas
    {
        public IoControlCanvas()
        {
            // Subscribed to the static event only while loaded, so a removed canvas is not held.
            Loaded += (s, e) => { IoWPFPreferences.ColorsChanged += IoGfxPreferences_ColorControlChanged; IoGfxPreferences_ColorControlChanged(null, null); };
            Unloaded += (s, e) => IoWPFPreferences.ColorsChanged -= IoGfxPreferences_ColorControlChanged;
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
