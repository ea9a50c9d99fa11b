/*
 * Turns on rounded corners and turns off Selectable on the base control; the tab and tool button
 * subclasses switch Selectable back on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Drawing.Design;



namespace WelroNex.WPF.Gui
{
    public class IoWPFButton : IoWPFControl
    {
        #region constructor
        public IoWPFButton()
        {
            RoundCorners = true;
            Selectable = false;
        }
        #endregion
    }
}
