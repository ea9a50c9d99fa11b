/*
 * Sets up the main window around the traceCore element and shapes a DWM blur-behind region to fit
 * it. The constructor applies the topmost and minimized preferences, then wires the Loaded event
 * and the static glass-composition event. blurBehind builds a GDI+ region, either from getRegion
 * or as a single pixel, turns it into a region handle and passes it to dwmapi through P/Invoke.
 * The blur is applied again when the window loads, whenever traceCore changes size, and when glass
 * composition changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using WelroNex.WPF.Gui;
using SyviTia;
using WelroNex.AppCore;
using WelroNex.TraceCore.Preferences;

namespace Nettrace
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>

    public partial class Window1 : System.Windows.Window
    {
        #region Blur behind window
        /// <summary>
        /// minH is the arc diameter, y is both the top and left inset and the arc height, and x is
        /// a horizontal shift added to x coordinates, which is zero here.
        /// </summary>
        const float minW = 52.0f;
        const float minH = 26.0f;
        const float minH2 = 13.0f;
        const float y = 13.0f;
        const float x = 0.0f;

        public Window1()
        {
            this.InitializeComponent();
            // With no background brush, no WPF fill covers the blurred area behind the window.
            this.Background = null;
            // The bar has loaded the window preferences while it was created above.
            this.Topmost = IoTracePreferences.formOnTop;
            // The window starts minimized either always, or only when both formMinStart is set and
            // App received the "startup" argument.
            if ((IoTracePreferences.formMinStart && IoAppSettings.bStartUp) || IoTracePreferences.formMinAlways)
                this.WindowState = WindowState.Minimized;
            this.Loaded += new RoutedEventHandler(Window_Loaded);
            IoWPFPreferences.AeroGlassCompositionChanged += new EventHandler(IoWPFPreferences_AeroGlassCompositionChanged);
        }

        void IoWPFPreferences_AeroGlassCompositionChanged(object sender, EventArgs e)
        {
            // When glass cannot be used, this handler leaves the current blur as it is.
            if (IoWPFPreferences.CanUseAeroGlass)
            {
                if (IoWPFPreferences.UseAeroGlass)
                {
                    blurBehind(true);
                }
                else
                {
                    blurBehind(false);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists by Loaded. SizeChanged is wired only after the first blur,
            // so the region can follow traceCore's size from then on.
            blurBehind(true);
            traceCore.SizeChanged += new SizeChangedEventHandler(traceCore_SizeChanged);
        }

        void traceCore_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            blurBehind(true);
        }

        /// <summary>
        /// The field order matches the native DWM_BLURBEHIND structure, and the bool fields are
        /// marshalled as 4-byte Win32 BOOL values.
        /// </summary>
        private struct DWM_BLURBEHIND
        {
            public DwmBlurBehindFlags dwFlags;
            public bool fEnable;
            public IntPtr hRgnBlur;
            public bool fTransitionOnMaximized;
        }

        [Flags]
        private enum DwmBlurBehindFlags : uint
        {
            DWM_BB_ENABLE = 0x00000001,
            DWM_BB_BLURREGION = 0x00000002,
            DWM_BB_TRANSITIONONMAXIMIZED = 0x00000004
        }

        private void blurBehind(bool enabled)
        {
            // Enabling happens only when glass is allowed by the preference, while disabling
            // always runs.
            if (IoWPFPreferences.UseAeroGlass || !enabled)
            {                
                // Enable glass behind the window, for the DWM effect
                WindowInteropHelper wih = new WindowInteropHelper(this);
                IntPtr hWnd = wih.Handle;
                DWM_BLURBEHIND bb = new DWM_BLURBEHIND();
                bb.dwFlags = DwmBlurBehindFlags.DWM_BB_ENABLE | DwmBlurBehindFlags.DWM_BB_BLURREGION;
                bb.fTransitionOnMaximized = false;
                bb.fEnable = true;
                System.Drawing.Region rgn;
                if (enabled)
                {
                    rgn = getRegion();
                }
                else
                {
                    // Disabling keeps fEnable true but shrinks the blur region to a single pixel
                    // at the origin.
                    rgn = new System.Drawing.Region(new System.Drawing.Rectangle(0, 0, 1, 1));
                }
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(hWnd))
                    bb.hRgnBlur = rgn.GetHrgn(g);
                DwmEnableBlurBehindWindow(hWnd, ref bb);
                // DWM keeps its own copy, so the handle and the region are released here.
                rgn.ReleaseHrgn(bb.hRgnBlur);
                rgn.Dispose();
            }
        }

        private System.Drawing.Region getRegion()
        {
           // The region comes from traceCore's current size. For example, a width of 200 gives a
           // top bar running from x 13 to 200 and from y 13 to 26, with half-circle caps.
           float width = (float)traceCore.ActualWidth;
           float height = (float)traceCore.ActualHeight;

            GraphicsPath path2 = new GraphicsPath();
            path2.AddArc(y + x, y, minH, minH, 90, 180);
            path2.AddLine(y + x, y, width - y + x, y);
            path2.AddArc(width - y + x, y, minH, minH, -90, 180);

            // Up to a height of 40 only the top bar is blurred. Above that, a second figure starts
            // at y 39 and is added without joining the bar. For a height of 100, its side arcs are
            // 13 wide and 87 tall, and its bottom arc sits at y 106.5.
            if (height > 40)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddLine(y + x, y * 3.0f, width - y + x, y * 3.0f);
                path.AddArc(width - y + x, y * 3.0f, minH, ((height - x - minH)) * 1.0f, -90, -180);
                path.AddArc(minH, height - y * 0.5f + y, ((width - minH)) * 1.0f, y, 0, 180);
                path.AddArc(y + x, y * 3.0f, minH, ((height - x - minH) * 0.5f) * 2.0f, -270, -180);
                
                path2.AddPath(path, false);
            }

            return new System.Drawing.Region(path2);
        }  

        [DllImport("dwmapi.dll")]
        static extern IntPtr DwmEnableBlurBehindWindow(IntPtr hWnd, ref DWM_BLURBEHIND pBlurBehind);
        #endregion
    }
}
