/*
 * Glass window that keeps space for an advertisement row while IoRegistryProvider.activated is
 * false. When the ad shows and is not clicked, glass covers all but a 100 px band and a bottom
 * strip. Otherwise it collapses the "Ad" rows and shrinks the window by 100.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Interop;

using WelroNex.WPF.Gui;
using SyviTia;

using WelroNex.AppCore;

namespace SyviTia.Views.Components
{
    public class AdWnd : IoWPFGlassWnd
    {
        
        public static bool IsShowAd
        {
            get
            {
                return !IoRegistryProvider.activated;
            }
        }

        public AdWnd()
        {
        }

        protected override MARGINS GetMargins(float desktopDpiX, float desktopDpiY)
        {
            if (IsShowAd)
            {
                bool adClicked = false;
                // Only the last AdControl in the grid decides adClicked, because each loop pass
                // overwrites it.
                if (this.Content is Grid)
                {
                    ((this.Content as Grid).Children.OfType<AdControl>().ToList()).ForEach(p => { adClicked = p.IsClicked; }); 
                }

                if (!adClicked)
                {
                    MARGINS f = new MARGINS();
                    // Margins are scaled from 96 DPI. At 144 DPI the factor is 1.5, so the side
                    // margins become Convert.ToInt32(1.5) = 2 and the bottom becomes 45.
                    f.cxLeftWidth = Convert.ToInt32(1 * (desktopDpiX / 96));
                    f.cxRightWidth = Convert.ToInt32(1 * (desktopDpiX / 96));
                    f.cyTopHeight = Convert.ToInt32(this.ActualHeight - 100 - 30 - 30 * (desktopDpiY / 96));
                    f.cyBottomHeight = Convert.ToInt32(30 * (desktopDpiY / 96));

                    return f;
                }
            }

            return base.GetMargins(desktopDpiX, desktopDpiY);
        }

        protected override void OnInitialized(EventArgs e)
        {
            if (!AdWnd.IsShowAd)
            {
                if (this.Content is Grid)
                {
                    (this.Content as Grid).RowDefinitions.Where(p => p.Name == "Ad").ToList().ForEach(p => { p.Height = new GridLength(0); });
                }
                
                // Takes off the 100 px that GetMargins keeps out of the glass for the ad.
                this.Height -= 100;
            }

            base.OnInitialized(e);
        }
    }
}
