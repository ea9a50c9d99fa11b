using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// A button that toggles itself on and off, so you can convert this button to a toggle switch.
    /// All ToggleButtons within a panel will toggle themselves off when another ToggleButton is turned on.
    /// </summary>
    public class IoWPFToggleButton : IoWPFControl
    {
        /// <summary>
        /// Makes sure the text is left jusfitied
        /// </summary>
        public IoWPFToggleButton()
        {
           TextAlignment = TextAlignment.Left;
        }

        /// <summary>
        /// Sets this button as "on" (i.e. Selected) and turns any other toggle buttons in the same panel
        /// to "off".
        /// </summary>
        public override void OnClick()
        {
            // A button that is not Selectable neither changes state nor clears others, but still
            // gets base click handling.
            if (Selectable)
            {
                if (Parent!=null)
                {
                    // Only siblings in the same Panel are cleared; a toggle whose parent is not a
                    // Panel affects no others.
                    Panel panel = Parent as Panel;
                    if (panel != null)
                    {
                        foreach (UIElement u in panel.Children)
                        {
                            IoWPFToggleButton toggle = u as IoWPFToggleButton;
                            if (toggle !=null && toggle !=this)
                                toggle.Selected = false;
                        }
                    }
                }
                // Set after the others are cleared, so only one toggle in the panel ends selected.
                Selected = true;
            }
            base.OnClick();
        }

        internal override Point TextPosition()
        {
            Point start = base.TextPosition();
            // Text moves 4 units right; Y keeps the base position.
            return new Point(start.X+4, base.TextPosition().Y);
        }
    }
}
