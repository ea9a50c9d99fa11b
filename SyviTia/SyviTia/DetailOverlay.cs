/*
 * A user control whose two buttons raise ResetSum or ResetAvr for subscribers, plus a shared
 * static brush fading from mostly opaque white to fully transparent.
 */
using WelroNex.WPF.Gui;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace SyviTia
{
    public partial class DetailOverlay : UserControl
    {
        /// <summary>
        /// The stops and their collection are frozen so one static brush can be shared unchanged;
        /// angle 0.0 runs the fade horizontally.
        /// </summary>
        public static readonly LinearGradientBrush BrushLine = new LinearGradientBrush(new GradientStopCollection() {
            new GradientStop(Color.FromArgb(200, 255, 255, 255), 0.0).GetAsFrozen() as GradientStop,
            new GradientStop(Color.FromArgb(0, 255, 255, 255), 1.0).GetAsFrozen() as GradientStop,
        }.GetAsFrozen() as GradientStopCollection, 0.0);

        public event RoutedEventHandler ResetSum;
        public event RoutedEventHandler ResetAvr;

        public DetailOverlay()
        {
            InitializeComponent();
        }

        private void btnResetSum_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive a null sender and null args, so they cannot tell which control
            // raised the event.
            if (ResetSum != null) ResetSum.Invoke(null, null);
        }
        private void btnResetAvr_Click(object sender, RoutedEventArgs e)
        {
            if (ResetAvr != null) ResetAvr.Invoke(null, null);
        }
    }
}
