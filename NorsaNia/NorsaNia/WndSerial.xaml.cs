using System.Windows;

namespace NorsaNia
{
    /// <summary>
    /// Interaction logic for WndSerial.xaml
    /// </summary>
    public partial class WndSerial : WelroNex.WPF.Gui.IoWPFGlassWnd
    {
        /// <summary>
        /// Gives the embedded SerialView a reference to its host window. This has to run after
        /// InitializeComponent has created serialView.
        /// </summary>
        public WndSerial()
        {
            InitializeComponent();
            serialView.Wnd = this;
        }

    }
}
