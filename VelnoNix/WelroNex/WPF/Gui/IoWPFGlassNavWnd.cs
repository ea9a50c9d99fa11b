/*
 * A NavigationWindow that extends the DWM frame into its client area, with margins sized from the
 * window and the screen DPI. OnRender then paints a translucent panel, a shadow strip and an
 * outline over it. Colors come from IoWPFPreferences. The constructor subscribes to its static
 * ColorsChanged event and builds the shared brushes at once, and OnClosed unsubscribes. If the DWM
 * call fails, the DLL is missing or there is no HwndSource, the window falls back to the
 * preference background color.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.ComponentModel;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// makes a glass NavigationWindow to remove the bar under the closebuton :-)
    /// </summary>
    public class IoWPFGlassNavWnd : NavigationWindow
    {
        #region inherited

        /// <summary>
        /// A black shadow that fades from alpha 102 to fully transparent at 90 degrees, that is,
        /// from top to bottom. It is frozen so one instance can be shared.
        /// </summary>
        private static readonly LinearGradientBrush brushShadow = new LinearGradientBrush(Color.FromArgb(102, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), 90).GetAsFrozen() as LinearGradientBrush;
        /// <summary>
        /// These brushes are static, so all windows share them, and each ColorsChanged handler
        /// overwrites them for every instance.
        /// </summary>
        private static SolidColorBrush brushBkg = null;
        private static SolidColorBrush brushFrg = null;

        #endregion

        #region api

        /// <summary>
        /// This call returns an HRESULT, and a negative value means failure.
        /// </summary>
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        /// <summary>
        /// The field order must match the native MARGINS layout: left, right, top, bottom, in
        /// device pixels.
        /// </summary>
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        #endregion


        public IoWPFGlassNavWnd()
        {
            // A transparent background lets the extended frame show through; it is replaced only
            // on fallback.
            this.Background = Brushes.Transparent;
            IoWPFPreferences.ColorsChanged += new System.EventHandler(IoWPFPreferences_ColorsChanged);
            // Called once directly so the brushes exist before the first render.
            IoWPFPreferences_ColorsChanged(null, null);

            ShowsNavigationUI = true;
            this.MinHeight = 27;
            this.MinWidth = 100;
        }

        void IoWPFPreferences_ColorsChanged(object sender, System.EventArgs e)
        {
            // Keeps each preference color's RGB but uses alpha 183 for the background and 153 for
            // the foreground.
            brushBkg = new SolidColorBrush(Color.FromArgb(183, IoWPFPreferences.ColorControlBkg.Color.R, IoWPFPreferences.ColorControlBkg.Color.G, IoWPFPreferences.ColorControlBkg.Color.B)).GetAsFrozen() as SolidColorBrush;
            brushFrg = new SolidColorBrush(Color.FromArgb(153, IoWPFPreferences.ColorControlFgr.Color.R, IoWPFPreferences.ColorControlFgr.Color.G, IoWPFPreferences.ColorControlFgr.Color.B)).GetAsFrozen() as SolidColorBrush;
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // In the designer there is no real window handle, so a simple layout with a 26-unit
            // red strip at the bottom is drawn instead.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                dc.DrawRectangle(Brushes.AliceBlue, null, new Rect(0, 0, ActualWidth, ActualHeight - 26));
                dc.DrawRectangle(Brushes.Red, null, new Rect(0, ActualHeight - 26, ActualWidth, 26));
                base.OnRender(dc);
                return;
            }

            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            HwndSource mainWindowSrc = HwndSource.FromHwnd(hWnd);
            if (mainWindowSrc != null)
            {
                // The composition background must be fully transparent for the extended frame to
                // show.
                mainWindowSrc.CompositionTarget.BackgroundColor = Color.FromArgb(0, 0, 0, 0);
            }
            // The GDI Graphics supplies the DPI that turns WPF units (1/96 inch) into device
            // pixels. For example, at 144 DPI a 400-unit width gives left and right margins of 300
            // pixels each.
            System.Drawing.Graphics s = System.Drawing.Graphics.FromHwnd(hWnd);
            float dpiX= s.DpiX;
            float dpiY=s.DpiY;
            try
            {
                MARGINS margins = new MARGINS()
                                  {
                                      cxLeftWidth = Convert.ToInt32((ActualWidth / 2) * (dpiX / 96)),
                                      cxRightWidth = Convert.ToInt32((ActualWidth / 2) * (dpiX / 96)),
                                      cyTopHeight = Convert.ToInt32((ActualHeight - 30) * (dpiY / 96)),
                                      cyBottomHeight = Convert.ToInt32((1) * (dpiY / 96))
                                  };
                if (mainWindowSrc != null)
                {
                    int hr = DwmExtendFrameIntoClientArea(mainWindowSrc.Handle, ref margins);
                    if (hr < 0)
                    {
                        Background = IoWPFPreferences.ColorControlBkg;
                    }
                }
                else
                {
                    Background = IoWPFPreferences.ColorControlBkg;
                }
            }
            catch (DllNotFoundException)
            {
                Background = IoWPFPreferences.ColorControlBkg;
            }

            // The clip bounds are device pixels, turned into WPF units here.
            double w = s.VisibleClipBounds.Width * 96 / dpiX;
            double h = s.VisibleClipBounds.Height * 96 / dpiY;
            s.Dispose();
            // The panel is drawn only when more than 26 units of height remain. The bottom 26
            // units are left free, with a 6-unit shadow at their top edge.
            if (h > 26)
            {
                dc.DrawRectangle(brushBkg , null, new Rect(0, 0, w, h - 26));
                dc.DrawRectangle(brushShadow, null, new Rect(0, h - 26, w, 6));
                dc.DrawRectangeStorke(new Rect(0, 0, w, h - 26), brushFrg, 1);
            }
            base.OnRender(dc);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The static event would otherwise keep a closed window alive.
            IoWPFPreferences.ColorsChanged -= new System.EventHandler(IoWPFPreferences_ColorsChanged);
            base.OnClosed(e);
        }
    }
}
