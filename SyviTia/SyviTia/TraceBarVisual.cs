using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelroNex.AppCore;
using WelroNex.WPF.Gui;
using SyviTia.Views;
using SyviTia.Views.Components;

namespace SyviTia
{
	/// <summary>
	/// The trace bar: a 26-pixel glass bar with the current download and upload speed that expands
	/// into the live chart and its detail overlay. It holds the chosen adapter, its monitor and the
	/// running totals, and opens the program's windows from its context menu.
	/// </summary>
	public class TraceBarVisual : Grid
	{
		const double BAR_H = 26;
		// Leaves the live chart about 90 px beside the bar and the detail overlay, room for the
		// analyze view's button, rulers and labels.
		const double EXPANDED_H = 210;

		public static NetworkAdapter[] adapters = NetworkAdapter.GetAdapters();
		public static NetworkAdapter adapter;
		public static NetworkMonitor monitor = new NetworkMonitor();

		/// <summary>
		/// Downloaded KB since the last reset.
		/// </summary>
		public static double valDnSum
		{
			get { return monitor.DnSum; }
			set { monitor.DnSum = value; }
		}

		/// <summary>
		/// Uploaded KB since the last reset.
		/// </summary>
		public static double valUpSum
		{
			get { return monitor.UpSum; }
			set { monitor.UpSum = value; }
		}

		/// <summary>
		/// The bar on screen, which ResetAll starts again.
		/// </summary>
		static TraceBarVisual current;

		readonly OverlayText textDn = new OverlayText() { Margin = new Thickness(18, 7, 0, 0) };
		readonly OverlayText textUp = new OverlayText() { Margin = new Thickness(120, 7, 0, 0) };
		readonly IoLiveAreaChart liveChart = new IoLiveAreaChart() { Margin = new Thickness(13, 4, 13, 0) };
		readonly DetailOverlay detailOverlay = new DetailOverlay() { Margin = new Thickness(13, 0, 13, 10) };
		readonly ToolOverlay toolOverlay = new ToolOverlay() { Width = 30, Height = BAR_H, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
		readonly PerformanceCounter cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
		readonly System.Timers.Timer timerLive = new System.Timers.Timer(40) { AutoReset = false };
		readonly IoWPFMenuItem miRegister = new IoWPFMenuItem();
		readonly IoWPFMenuItem miAd = new IoWPFMenuItem() { Header = "Special offer" };
		readonly WndOptions wndOptions;
		WndChart wndChart;
		WndDetails wndDetails;
		bool isExpanded;
		/// <summary>
		/// Set to start the live chart again; the live timer clears its data before the next sample,
		/// on its own thread, so the chart's data is never changed from two threads.
		/// </summary>
		volatile bool isLiveChartReset;

		public TraceBarVisual()
		{
			current = this;
			Width = 300;
			Height = BAR_H;
			RowDefinitions.Add(new RowDefinition() { Height = new GridLength(BAR_H) });
			RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
			RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

			var mainBkg = new MainBkg();
			SetRowSpan(mainBkg, 3);
			Children.Add(mainBkg);
			Children.Add(textDn);
			Children.Add(textUp);
			SetRow(liveChart, 1);
			SetRow(detailOverlay, 2);
			liveChart.Visibility = Visibility.Collapsed;
			detailOverlay.Visibility = Visibility.Collapsed;
			Children.Add(liveChart);
			Children.Add(detailOverlay);
			Children.Add(toolOverlay);

			detailOverlay.ResetSum += (s, e) => { valDnSum = 0; valUpSum = 0; };
			detailOverlay.ResetAvr += (s, e) => isLiveChartReset = true;
			toolOverlay.Host = this;
			toolOverlay.OpenOptions += (s, e) => wndOptions.Show();
			ContextMenu = createMenu();

			// The options window is made once, hidden: its network preferences choose the adapter
			// and start monitoring, and ResetAll then makes the statistics window.
			wndOptions = new WndOptions();

			timerLive.Elapsed += timerLive_Elapsed;
			timerLive.Start();
		}

		/// <summary>
		/// Called after the adapter changed: totals and live chart start again, and the statistics
		/// log follows the new adapter.
		/// </summary>
		public static void ResetAll()
		{
			valDnSum = 0;
			valUpSum = 0;
			if (current == null)
				return;
			current.isLiveChartReset = true;
			// The statistics window is made once the first adapter is chosen: its ChartView imports
			// the logs of an older edition, then opens the adapter's log and writes it once a
			// minute from now on. Later changes only open the new adapter's log.
			if (current.wndChart != null)
				ChartView.openAdapter();
			else
				current.wndChart = new WndChart();
		}

		/// <summary>
		/// One live sample every 40 ms: the monitor's speeds and the processor load go into the
		/// live chart, and the bar and the overlay show them.
		/// </summary>
		private void timerLive_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (isLiveChartReset)
			{
				isLiveChartReset = false;
				liveChart.LiveData.ForEach(p => { p.ValDn = 0; p.ValUp = 0; p.ValCpu = 0; });
			}
			double cpu = cpuCounter.NextValue();
			double dn = monitor.DnSpeed;
			double up = monitor.UpSpeed;
			liveChart.AddValue(dn, up, cpu);
			Runtime.Sync(s => showValues(dn, up, cpu));
			timerLive.Start();
		}

		private void showValues(double dn, double up, double cpu)
		{
			textDn.Text = "Dn: " + Math.Round(dn, 1) + " Kb/s";
			textUp.Text = "Up: " + Math.Round(up, 1) + " Kb/s";
			if (!isExpanded)
				return;
			detailOverlay.lSumDn.Content = String.Format("Dn total: {0:n} MB", valDnSum / 1000d);
			detailOverlay.lSumUp.Content = String.Format("Up total: {0:n} MB", valUpSum / 1000d);
			detailOverlay.lAvrDn.Content = "Dn average: " + Math.Round(liveChart.AvrDn, 1) + " Kb/s";
			detailOverlay.lAvrUp.Content = "Up average: " + Math.Round(liveChart.AvrUp, 1) + " Kb/s";
			detailOverlay.lCpu.Content = "CPU: " + Math.Round(cpu) + " %";
		}

		/// <summary>
		/// A click on the bar, not on its tools, expands it into the live chart, or collapses it
		/// again.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (e.GetPosition(this).Y > BAR_H || toolOverlay.IsAncestorOf((DependencyObject)e.OriginalSource))
				return;
			isExpanded = !isExpanded;
			liveChart.IsExpanded = isExpanded;
			liveChart.Visibility = isExpanded ? Visibility.Visible : Visibility.Collapsed;
			detailOverlay.Visibility = liveChart.Visibility;
			Height = isExpanded ? EXPANDED_H : BAR_H;
		}

		private ContextMenu createMenu()
		{
			var menu = new ContextMenu();
			menu.Items.Add(menuItem("Statistics", () => { if (wndChart != null) wndChart.Show(); }));
			menu.Items.Add(menuItem("Details", openDetails));
			menu.Items.Add(menuItem("Options", () => wndOptions.Show()));
			miRegister.Click += (s, e) => new WndRegister().Show();
			menu.Items.Add(miRegister);
			menu.Items.Add(new Separator());
			menu.Items.Add(menuItem("About", ExternalSites.OpenAbout));
			menu.Items.Add(menuItem("Check for updates", ExternalSites.OpenIoUpdate));
			menu.Items.Add(menuItem("Shop", ExternalSites.OpenShop));
			menu.Items.Add(menuItem("Forum", ExternalSites.OpenForum));
			menu.Items.Add(menuItem("Website", ExternalSites.OpenWeb));
			miAd.Click += (s, e) => ExternalSites.OpenAd();
			menu.Items.Add(miAd);
			menu.Items.Add(new Separator());
			menu.Items.Add(menuItem("Exit", () => Application.Current.Shutdown()));
			// Register, with the trial days left, and the offer are there only while the copy is not
			// activated.
			menu.Opened += (s, e) =>
			{
				miRegister.Visibility = IoRegistryProvider.activated ? Visibility.Collapsed : Visibility.Visible;
				miRegister.Header = IoRegistryProvider.expires == "" ? "Register" : "Register (" + IoRegistryProvider.expires.Replace('\n', ' ') + ")";
				miAd.Visibility = miRegister.Visibility;
			};
			return menu;
		}

		private static IoWPFMenuItem menuItem(string header, Action action)
		{
			var item = new IoWPFMenuItem() { Header = header };
			item.Click += (s, e) => action();
			return item;
		}

		/// <summary>
		/// DetailView has no window of its own, so it goes into a glass window. The window is made
		/// once, so one DetailView with its counters runs.
		/// </summary>
		private void openDetails()
		{
			if (wndDetails == null)
			{
				wndDetails = new WndDetails();
				wndDetails.Title = "Details";
				wndDetails.Width = 420;
				wndDetails.Height = 500;
				wndDetails.Content = new DetailView();
			}
			wndDetails.Show();
		}

		/// <summary>
		/// The details window is only hidden on close, as WndChart is, so it can be shown again.
		/// </summary>
		class WndDetails : IoWPFGlassWnd
		{
			protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
			{
				e.Cancel = true;
				Hide();
			}
		}
	}
}
