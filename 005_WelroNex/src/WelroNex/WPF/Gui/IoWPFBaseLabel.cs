namespace WelroNex.WPF.Gui {
    using WelroNex.WPF.Resources;
    using System.Windows;
    using System.Windows.Media;

    public class IoWPFBaseLabel : System.Windows.Controls.Label {
        /// <summary>
        /// Subscribes to the static ColorsChanged event and never unsubscribes. Because of that,
        /// every label stays alive for as long as the preferences do.
        /// </summary>
        public IoWPFBaseLabel() {
            setColors();
            IoWPFPreferences.ColorsChanged += new System.EventHandler(IoWPFPreferences_ColorsChanged);
        }

        private void IoWPFPreferences_ColorsChanged(object sender, System.EventArgs e) {
            setColors();
        }

        private void setColors() {
            // The cast throws if ColorBaseFgr is not a Brush.
            Foreground = (Brush)IoWPFPreferences.ColorBaseFgr;
            InvalidateVisual();
        }
    }
}
