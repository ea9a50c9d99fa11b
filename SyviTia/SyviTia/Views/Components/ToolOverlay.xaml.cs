/*
 * Shows a tool strip only while the mouse is over a host element, switching Opacity between 0 and
 * 1 from the host's MouseEnter and MouseLeave events. Dragging btnResize resizes the host, and a
 * mouse down while btnOptions holds capture raises OpenOptions.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace SyviTia.Views.Components
{
    /// <summary>
    ///     Interaktionslogik für ToolOverlay.xaml
    /// </summary>
    public partial class ToolOverlay : UserControl
    {
        private FrameworkElement host;

        #region Constructor

        public ToolOverlay()
        {
            InitializeComponent();
            hideTools();
        }

        public FrameworkElement Host
        {
            get { return host; }
            // Null is ignored and keeps the current host; the old host's handlers are removed
            // first so only the new host toggles the overlay.
            set
            {
                if (value == null)
                    return;

                if (host != null)
                {
                    host.MouseEnter -= host_MouseEnter;
                    host.MouseLeave -= host_MouseLeave;
                }
                host = value;
                host.MouseEnter += host_MouseEnter;
                host.MouseLeave += host_MouseLeave;
            }
        }

        #endregion

        #region EventHandler

        private void host_MouseLeave(object sender, MouseEventArgs e)
        {
            hideTools();
        }

        private void host_MouseEnter(object sender, MouseEventArgs e)
        {
            showTools();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // While btnResize holds capture, the host's width follows the pointer's X relative to
            // the host when strictly between 200 and 560: X 300 sets width 300, X 600 is ignored.
            if (e.MouseDevice.Captured == btnResize)
            {
                if (e.GetPosition(host).X > 200)
                    if (e.GetPosition(host).X < 560)
                    {
                        host.Width = e.GetPosition(host).X;
                    }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Raised with null sender and arguments.
            if (e.MouseDevice.Captured == btnOptions)
                if (OpenOptions != null)
                    OpenOptions(null, null);
        }

        #endregion

        public event RoutedEventHandler OpenOptions;

        private void hideTools()
        {
            Opacity = 0;
        }

        private void showTools()
        {
            Opacity = 1;
        }
    }
}
