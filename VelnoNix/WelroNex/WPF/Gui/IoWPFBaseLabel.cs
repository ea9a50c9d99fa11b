namespace WelroNex.WPF.Gui {
    using WelroNex.WPF.Resources;
    using System.Windows;
    using System.Windows.Media;

    public class IoWPFBaseLabel : System.Windows.Controls.Label {
        /// <summary>
        /// Follows the static ColorsChanged event only while loaded, so the preferences keep no
        /// discarded label alive.
        /// </summary>
        public IoWPFBaseLabel() {
            setColors();
            Loaded += (s, e) => { IoWPFPreferences.ColorsChanged += new System.EventHandler(IoWPFPreferences_ColorsChanged); setColors(); };
            Unloaded += (s, e) => IoWPFPreferences.ColorsChanged -= new System.EventHandler(IoWPFPreferences_ColorsChanged);
        }

        private void IoWPFPreferences_ColorsChanged(object sender, System.EventArgs e) {
            setColors();
        }

        private void setColors() {
            Foreground = IoWPFPreferences.ColorBaseFgr;
            InvalidateVisual();
        }
    }
}
