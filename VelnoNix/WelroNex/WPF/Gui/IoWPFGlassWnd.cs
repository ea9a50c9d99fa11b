/*
 * Provides a borderless base window that draws a DWM glass look. The constructor subscribes to
 * preference colour changes, which rebuild static translucent brushes shared by every instance.
 * Once the native handle exists, SourceInitialized edits the Win32 style bits using two virtual
 * hooks. Each render extends the glass frame over the client area using DPI-scaled margins, or
 * falls back to an opaque background. It then paints a translucent panel that leaves a 26-unit
 * bottom strip, with a 6-unit shadow at the top of that strip. OnClosing calls Dispose to detach
 * the static subscription unless the close is cancelled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Interop;

namespace WelroNex.WPF.Gui
{
    public class IoWPFGlassWnd : System.Windows.Window
    {

        #region DLLImport
        [DllImport("DwmApi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS pMarInset);

        protected const int WS_MAXIMIZEBOX = 0x10000;    //Winuser.h

        protected const int WS_MINIMIZEBOX = 0x20000;    //Winuser.h

        protected const int WS_SYSMENU = 0x80000;         //Winuser.h

        protected const int WS_DLGFRAME = 0x400000;      //Winuser.h

        protected const int WS_CAPTION = WS_BORDER | WS_DLGFRAME; //Dervide from Winuser.h

        protected const int WS_THICKFRAME = 0x40000;  //Winuser.h

        protected const int WS_BORDER = 0x00800000;     //Winuser.h

        protected const uint WS_POPUP = 0x80000000U;

        public struct MARGINS
        {
            public int cxLeftWidth;

            public int cxRightWidth;

            public int cyTopHeight;

            public int cyBottomHeight;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        protected virtual void Dispose()
        {
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            SourceInitialized -= new EventHandler(win_SourceInitialized);
        }

        /// <summary>
        /// The shadow fades from 0x66-alpha black to fully transparent, running at 90 degrees. It
        /// is frozen so the single static instance can be shared by all windows.
        /// </summary>
        private static readonly LinearGradientBrush brushShadow = new LinearGradientBrush(Color.FromArgb(0x66, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), 90).GetAsFrozen() as LinearGradientBrush;

        private static System.Windows.Media.SolidColorBrush brushBkg = null;

        private static System.Windows.Media.SolidColorBrush brushFrg = null;

        public IoWPFGlassWnd()
        {
            Background = Brushes.Transparent;

            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
            // The handler is called once directly so the shared brushes exist before the first
            // render.
            IoWPFPreferences_ColorsChanged(null, null);

            MinHeight = 27;
            MinWidth = 100;

            SourceInitialized += new EventHandler(win_SourceInitialized);
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // The static ColorsChanged event would keep this window reachable, so the handler is
            // removed only when the close actually proceeds.
            if (!e.Cancel)
                Dispose();
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            // Both brushes keep the preference RGB but replace the alpha: 0xB7 for the background
            // and 0x99 for the outline. They are rebuilt on every colour change and shared
            // statically.
            brushBkg = new System.Windows.Media.SolidColorBrush(Color.FromArgb(0xB7, IoWPFPreferences.ColorControlBkg.Color.R, IoWPFPreferences.ColorControlBkg.Color.G, IoWPFPreferences.ColorControlBkg.Color.B)).GetAsFrozen() as SolidColorBrush;
            brushFrg = new System.Windows.Media.SolidColorBrush(Color.FromArgb(0x99, IoWPFPreferences.ColorControlFgr.Color.R, IoWPFPreferences.ColorControlFgr.Color.G, IoWPFPreferences.ColorControlFgr.Color.B)).GetAsFrozen() as SolidColorBrush;
            InvalidateVisual();

        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // The designer gets a plain placeholder: the body, plus a red 26-unit strip where
                // the runtime leaves the bottom band.
                dc.DrawRectangle(Brushes.AliceBlue, null, new Rect(0, 0, ActualWidth, ActualHeight - 26));
                dc.DrawRectangle(Brushes.Red, null, new Rect(0, ActualHeight - 26, ActualWidth, 26));
                base.OnRender(dc);
                return;
            }

            //  Get a handle to this window's instance.
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            //  Get the HwndSource for this window using it's handle.
            //  Note that it may be null if this window is not hosting an HwndSource.
            HwndSource hs = System.Windows.Interop.HwndSource.FromHwnd(hwnd);

            // Get the main dekstop DPI.
            //We need to do this since we need to know how many thickness (device unit) that is needed to fits within 16px WPF units.

            if (hs != null)
                hs.CompositionTarget.BackgroundColor = Color.FromArgb(0, 0, 0, 0);


            // GDI reports the DPI of the window's device; it is used to convert between device
            // pixels and WPF units.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(hwnd);
            float desktopDpiX = g.DpiX;
            float desktopDpiY = g.DpiY;
            
            try
            {
                MARGINS pMarInset = GetMargins(desktopDpiX, desktopDpiY);
                // Margins are expressed in Device Pixels
                if (hs != null)
                {


                    int hr = DwmExtendFrameIntoClientArea(
                        hs.Handle,
                        ref pMarInset);
                    // A negative HRESULT means the glass extension failed, so an opaque preference
                    // background is used instead.
                    if (hr < 0)
                    {
                        Background = IoWPFPreferences.ColorControlBkg;
                    }
                }
                else
                    //  DWM is not enabled, therefore we can't use AeroGlass
                    Background = IoWPFPreferences.ColorControlBkg;
            }
            catch (System.DllNotFoundException)
            {
                Background = IoWPFPreferences.ColorControlBkg;
            }

            //Manual render, inxead of overriding, to avoid any conflicts
            //with glass rendering. The clip bounds are device pixels, turned into WPF units here.
            double w = g.VisibleClipBounds.Width * 96 / desktopDpiX;
            // Clip bounds are device pixels; for example, 1920 pixels at 144 DPI becomes 1920 × 96
            // / 144 = 1280 units.
            double h = g.VisibleClipBounds.Height * 96 / desktopDpiY;
            g.Dispose();
            // Nothing is painted unless more than the 26-unit bottom strip is visible.
            if (h > 26)
            {
                dc.DrawRectangle(brushBkg, null, new Rect(0, 0, w, h - 26));

                dc.DrawRectangle(brushShadow, null, new Rect(0, h - 26, w, 6));
                dc.DrawRectangeStorke(new Rect(0, 0, w, h - 26), brushFrg, 1.0);
            }

            base.OnRender(dc);
        }

        /// <summary>
        /// The left and top insets span the whole width and height, while the right and bottom
        /// insets are one unit. At 144 DPI a 300-unit width gives 450 and the one-unit side gives
        /// Convert.ToInt32(1.5) = 2, since ties round to even.
        /// </summary>
        protected virtual MARGINS GetMargins(float desktopDpiX, float desktopDpiY)
        {
            MARGINS thickness = new MARGINS();

            thickness.cxLeftWidth = Convert.ToInt32(ActualWidth * (desktopDpiX / 96));
            thickness.cxRightWidth = Convert.ToInt32(1 * (desktopDpiX / 96));
            thickness.cyTopHeight = Convert.ToInt32(ActualHeight * (desktopDpiY / 96));
            thickness.cyBottomHeight = Convert.ToInt32(1 * (desktopDpiY / 96));
            return thickness;
        }

        /// <summary>
        /// Subclasses return style bits to OR into the window style; the base adds none.
        /// </summary>
        protected virtual int OnAddWindowStyles()
        {
            return 0;
        }

        /// <summary>
        /// By default the maximize and minimize boxes, 0x30000 together, are cleared.
        /// </summary>
        protected virtual int OnRemoveWindowStyles()
        {
            return WS_MAXIMIZEBOX | WS_MINIMIZEBOX;
        }

        private void win_SourceInitialized(object sender, EventArgs e)
        {
            //Get a handle to this window's instance.
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;

            // The handle exists only from SourceInitialized onward, so the style can be changed
            // here and not in the constructor.
            modifyStyle(hwnd, OnRemoveWindowStyles(), OnAddWindowStyles());
        }

        /// <summary>
        /// The bits in Remove are cleared before Add is ORed in, so a bit present in both ends up
        /// set. The native call is skipped when the result equals the current style.
        /// </summary>
        static void modifyStyle(IntPtr handle, int Remove, int Add)
        {
            int OldStyle = GetWindowLong(handle, -16);

            //set the style
            int NewStyle = (OldStyle & ~Remove) | Add;

            //if it is NOT changed, we can return
            if (OldStyle == NewStyle)
            {
                return;
            }

            //set the new style
            SetWindowLong(handle, -16, NewStyle);
        }
    }
}
