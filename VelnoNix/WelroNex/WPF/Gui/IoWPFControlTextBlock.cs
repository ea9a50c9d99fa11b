/*
 * Text block that takes its foreground from the preferences, follows their color changes and trims
 * overflowing text with an ellipsis.
 */
using System;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    public class IoWPFControlTextBlock : TextBlock
    {
        public void Dispose()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in the constructor.
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            Foreground = null;
            Background = null;
        }

        public IoWPFControlTextBlock()
            : base()
        {
            setColors();
            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
            this.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        private void setColors()
        {
            Foreground = IoWPFPreferences.ColorControlFgr;
            this.InvalidateVisual();
        }
    }
}
