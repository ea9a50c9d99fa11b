using WelroNex.WPF.Gui;
using System.Windows;
using System.Windows.Forms;

namespace SyviTia.Views.Components {
    /// <summary>
    /// Interaction logic for WndAd.xaml
    /// </summary>
    public partial class WndAd : Window {
        /// <summary>
        /// Only loads the XAML, which holds an empty grid.
        /// </summary>
        public WndAd() {
            InitializeComponent();
        }
    }
}
