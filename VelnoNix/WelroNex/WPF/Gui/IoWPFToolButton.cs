/*
 * A toolbar button that can be selected, shows hover as selection, never takes focus, scales
 * bitmaps in high quality and draws its text in the toolbar font at size 11.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WelroNex.WPF.Gui
{
    public class IoWPFToolButton : IoWPFButton
    {
        public IoWPFToolButton()
        {
            Selectable = true;
            hoverAsSelected = true;
            Focusable = false;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
        }

        protected override Typeface GetFont()
        {
            fontSize = 11;
            return IoWPFPreferences.fontToolbar;
        }
    }
}
