/*
 * Shows a web ad in an embedded browser, built only while the app is not activated. After the
 * first page finishes loading, the next navigation moves the browser into a separate WndAd window
 * and raises AdClicked. It then collapses the parent grid's rows named "Ad" and shrinks this
 * control by 100. Handlers are attached in stages and detached after use, so each fires once.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using WelroNex.AppCore;
using WelroNex.WPF.Gui;

namespace SyviTia.Views.Components
{
	/// <summary>
	///     Interaction logic for AdControl.xaml
	/// </summary>
	public partial class AdControl : Grid, IDisposable
	{
		public void Dispose()
		{
			if (webAd != null)
			{
				webAd.Navigated -= webAd_Navigated;
				webAd.LoadCompleted -= webAd_LoadCompleted;
			}

			// webAd stays null when no ad was shown, hence the null-conditional call.
			webAd?.Dispose();
		}

		private RoutedEventHandler adClicked;

		public event RoutedEventHandler AdClicked
		{
			add => adClicked += value;
			remove => adClicked -= value;
		}

		WebBrowser webAd;

		public bool IsShowAd => !IoRegistryProvider.activated;

		public AdControl()
		{
			if (IsShowAd)
			{
				webAd = new WebBrowser
				{
					Margin = new Thickness(1),
					Source = new Uri("http://www.adserver.example/ioad.php")
				};

				Children.Add(webAd);

				webAd.LoadCompleted += webAd_LoadCompleted;
			}
		}

		bool isClicked;

		public bool IsClicked
		{
			get => isClicked;
			set
			{
				if (isClicked == value) { return; }

				isClicked = value;
			}
		}

		/// <summary>
		/// Navigated is hooked only after the initial load, so loading the ad itself does not move
		/// it into the window.
		/// </summary>
		private void webAd_LoadCompleted(object sender, NavigationEventArgs e)
		{
			webAd.Navigated += webAd_Navigated;
			webAd.LoadCompleted -= webAd_LoadCompleted;
		}

		private void webAd_Navigated(object sender, NavigationEventArgs e)
		{
			if (!IsClicked)
			{
				Children.Remove(webAd);

				var wndAd = new WndAd
				{
					Content = webAd
				};
				wndAd.Show();
				// Subscribers get a null sender and null arguments.
				adClicked?.Invoke(null, null);
				if (Parent is Grid grdParent)
				{
					// Every row named "Ad" gets height 0, hiding the space the ad took.
					grdParent.RowDefinitions.Where(p => p.Name == "Ad").ToList()
						.ForEach(p => { p.Height = new GridLength(0); });
					Height -= 100;
					if (grdParent.Parent is Window wndParent)
					{
						wndParent.InvalidateVisual();
					}
				}
			}

			IsClicked = true;
			webAd.Navigated -= webAd_Navigated;
		}

		protected override void OnRender(DrawingContext dc)
		{
			if (IsShowAd)
			{
				dc.DrawRectangle(IoWPFPreferences.ColorControlFgr, null, new Rect(0, 0, ActualWidth, ActualHeight));
			}

			base.OnRender(dc);
		}
	}
}
