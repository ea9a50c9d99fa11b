/*
 * A chart window that hides rather than closes, so it can be shown again; Dispose unhooks the
 * close button and disposes webAd before base cleanup.
 */
using WelroNex.WPF.Gui;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyviTia.Views.Components;

namespace SyviTia.Views
{
    public partial class WndChart : AdWnd
    {
        protected override void Dispose()
        {
            btnClose.Click -= btnClose_Click;
            webAd.Dispose();
            base.Dispose();
        }

        public WndChart()
        {
            InitializeComponent();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling turns each close request, including Close from btnClose, into a hide.
            e.Cancel = true;
            Hide();
        }
    }
}
