/*
 * Keeps the label's foreground in step with the form foreground colour from IoWPFPreferences. The
 * constructor applies the colour and subscribes to ColorsChanged, and Dispose unsubscribes and
 * clears both brushes, so a disposed label no longer follows colour changes.
 */
using System;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    public class IoWPFFormLabel : Label, IDisposable
    {
        public void Dispose()
        {
            IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;
            this.Foreground = null;
            this.Background = null;
        }
        public IoWPFFormLabel()
        {
            setColors();
            IoWPFPreferences.ColorsChanged += IoWPFPreferences_ColorsChanged;
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        void setColors()
        {
            this.Foreground = IoWPFPreferences.ColorFormFgr;
            this.InvalidateVisual();
        }
    }
}
