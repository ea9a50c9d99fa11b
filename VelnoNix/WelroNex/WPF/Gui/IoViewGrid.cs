using System;
using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// This is a special kind of grid that is used as the content of an IoWPFView.  It will create a background based on the preferences, and will do it again
    /// as the preferences change themselves.
    /// </summary>
    public class IoViewGrid : Grid
    {

        /// <summary>
        /// Standard constructor, it will create a background as well as an evnetHandler for the prefenreces as they change
        /// </summary>
        public IoViewGrid()
            : base()
        {
            // The handler is kept only while the grid is loaded, so the static event holds no
            // discarded grid.
            Loaded += (s, e) => { IoWPFPreferences.ColorsChanged += new EventHandler(IoGfxPreferences_ColorControlChanged); IoGfxPreferences_ColorControlChanged(null, null); };
            Unloaded += (s, e) => IoWPFPreferences.ColorsChanged -= new EventHandler(IoGfxPreferences_ColorControlChanged);
            IoGfxPreferences_ColorControlChanged(null, null);
        }

        /// <summary>
        /// The colorspreferences have changed, so change the background of this grid accordingly, and force it to re-paint.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IoGfxPreferences_ColorControlChanged(object sender, EventArgs e)
        {
            Background = IoWPFPreferences.ColorFormBkg;
            // Freeze throws if ColorFormBkg is null or cannot be frozen.
            Background.Freeze();
            // The grid is repainted at once with the new brush.
            InvalidateVisual();
        }
    }
}
