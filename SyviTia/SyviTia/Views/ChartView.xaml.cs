/*
 * Records download and upload amounts for the current network adapter in a per-adapter log file
 * and shows them as a day, month or year chart with totals and averages. A one-minute timer, the
 * refresh button and adapter changes all call update. update turns the running totals from
 * TraceBarVisual into deltas, appends one sample to the log and to the in-memory list, then
 * redraws if the view is visible. drawStat groups that list into chartData for the chosen
 * breakdown and date, hands it to the chart control and fills the labels. The breakdown, the radio
 * buttons and the calendar display mode are kept in step, and changing one sets the others and
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using System.Timers;
using System.IO;
using System.Windows.Shapes;
using Microsoft.Win32;
using SyviTia.Views.Components;
using WelroNex.WPF.Gui;
using CalendarMode = System.Windows.Controls.CalendarMode;
using CalendarModeChangedEventArgs = System.Windows.Controls.CalendarModeChangedEventArgs;
using CalendarDateChangedEventArgs = System.Windows.Controls.CalendarDateChangedEventArgs;

namespace SyviTia.Views {
	/// <summary>
	/// Interaction logic for ChartView.xaml
	/// </summary>
	public partial class ChartView : UserControl, IDisposable {
		/// <summary>
		/// The Old fields hold the last cumulative totals seen; curDl and curUp hold the most
		/// recent per-interval delta.
		/// </summary>
		public static int curDlOld = 0;
		public static int curDl = 0;
		public static int curUpOld = 0;
		public static int curUp = 0;
		public static double dl = 0;
		public static double up = 0;
		/// <summary>
		/// Tick count of the most recent sample written by update.
		/// </summary>
		public static long ts = 0;
		/// <summary>
		/// data holds every parsed sample of the current adapter's log plus each new one from
		/// update; chartData holds the buckets rebuilt by getStatData on each draw.
		/// </summary>
		private static List<ChartData> data = new List<ChartData>();
		private static List<ChartData> chartData = new List<ChartData>();
		/// <summary>
		/// Date whose day, month or year is charted, set from the calendar's selected or displayed
		/// date.
		/// </summary>
		public static DateTime cd = System.DateTime.Now;

		/// <summary>
		/// Static, so every instance hears it; openAdapter raises it with null sender and args when
		/// the adapter name differs from the one loaded.
		/// </summary>
		public static event RoutedEventHandler AdapterChanged;

		/// <summary>
		/// The setter acts only on a real change. chartBreakdownChanged sets the calendar display
		/// mode, which raises DisplayModeChanged, which assigns the same breakdown back; this guard
		/// ends that loop.
		/// </summary>
		public ChartBreakdown ChartBreakdown {
			get { return chartBreakdown; }
			set {
				if ( value != chartBreakdown ) {
					chartBreakdown = value;
					chartBreakdownChanged();
				}
			}
		}
		ChartBreakdown chartBreakdown = ChartBreakdown.Day;

		private readonly string[] sMonths = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		private readonly string[] sMonthsFull = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
		private readonly string[] sDays = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
		private readonly string[] sDaysShort = { "Su", "Mo", "Tu", "We", "Th", "Fr", "Sa" };

		/// <summary>
		/// Twelve-hour labels for hour indexes 0 to 23, so index 0 and index 12 are both 12, and
		/// hour 13 gets 1.
		/// </summary>
		public static int[] legTime = { 12, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
		public static string file = "";
		/// <summary>
		/// Fires every 60000 ms and repeats; Enabled in the initializer already starts it when the
		/// view is built.
		/// </summary>
		private readonly Timer timer = new Timer { Interval = 60000, AutoReset = true, Enabled = true };
		/// <summary>
		/// Name of the adapter whose log is loaded, compared in openAdapter to decide whether to
		/// reload.
		/// </summary>
		private static string adapterOld = "";

		/// <summary>
		/// Old logs are imported before openAdapter so that copied files are already present when
		/// the adapter's log is read.
		/// </summary>
		public ChartView() {
			this.updateDataFromOld();
			InitializeComponent();
			openAdapter();
			registerEvents();
			update();
			drawStat();
			timer.Start();
		}

		private void registerEvents() {
			AdapterChanged += ChartView_AdapterChanged;
			this.timer.Elapsed += timer_Elapsed;
			this.rbDay.Click += new RoutedEventHandler(rb_Click);
			this.rbMonth.Click += new RoutedEventHandler(rb_Click);
			this.rbYear.Click += new RoutedEventHandler(rb_Click);
			this.dpDate.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(dpDate_SelectedDatesChanged);
			this.dpDate.SelectionModeChanged += new EventHandler<EventArgs>(dpDate_SelectionModeChanged);
			this.dpDate.DisplayModeChanged += new EventHandler<CalendarModeChangedEventArgs>(dpDate_DisplayModeChanged);
			this.dpDate.DisplayDateChanged += new EventHandler<CalendarDateChangedEventArgs>(dpDate_DisplayDateChanged);
			this.btnRefresh.Click += new RoutedEventHandler(btnRefresh_Click);
		}

		/// <summary>
		/// Calendar Month view maps to a Day chart, Year view to Month and Decade view to Year.
		/// </summary>
		void dpDate_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e) {
			switch ( dpDate.DisplayMode ) {
				case CalendarMode.Month:
					ChartBreakdown = ChartBreakdown.Day;
					break;
				case CalendarMode.Year:
					ChartBreakdown = ChartBreakdown.Month;
					break;
				case CalendarMode.Decade:
					ChartBreakdown = ChartBreakdown.Year;
					break;
			}
		}

		/// <summary>
		/// Browsing the calendar changes the charted date even without a new selection.
		/// </summary>
		void dpDate_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e) {
			cd = dpDate.DisplayDate;
			drawStat();
		}

		void ChartView_AdapterChanged(object sender, RoutedEventArgs e) {
			update();
		}

		void btnRefresh_Click(object sender, RoutedEventArgs e) {
			update();
		}

		void dpDate_SelectedDatesChanged(object sender, SelectionChangedEventArgs e) {
			// A cleared selection gives null, so the previous date is kept.
			cd = dpDate.SelectedDate ?? cd;
			drawStat();
		}
		
		/// <summary>
		/// Reads DisplayMode rather than the selection mode and applies the same mapping as the
		/// display-mode handler.
		/// </summary>
		void dpDate_SelectionModeChanged(object sender, EventArgs e) {
			switch ( dpDate.DisplayMode ) {
				case CalendarMode.Month:
					ChartBreakdown = ChartBreakdown.Day;
					break;
				case CalendarMode.Year:
					ChartBreakdown = ChartBreakdown.Month;
					break;
				case CalendarMode.Decade:
					ChartBreakdown = ChartBreakdown.Year;
					break;
			}
		}
		void rb_Click( object sender, RoutedEventArgs e ) {
			checkDateState();
		}

		/// <summary>
		/// IsChecked is a nullable bool; comparing with true already yields false for null.
		/// </summary>
		private void checkDateState() {
			if ( rbDay.IsChecked == true && rbDay.IsChecked != null ) {
				ChartBreakdown = ChartBreakdown.Day;
			}
			if ( rbMonth.IsChecked == true && rbMonth.IsChecked != null ) {
				ChartBreakdown = ChartBreakdown.Month;
			}
			if ( rbYear.IsChecked == true && rbYear.IsChecked != null ) {
				ChartBreakdown = ChartBreakdown.Year;
			}
		}

		/// <summary>
		/// Reverse of the calendar mapping; it redraws even when the display mode was already
		/// correct.
		/// </summary>
		void chartBreakdownChanged() {
			switch ( chartBreakdown ) {
				case ChartBreakdown.Day:
					dpDate.DisplayMode = CalendarMode.Month;
					break;
				case ChartBreakdown.Month:
					dpDate.DisplayMode = CalendarMode.Year;
					break;
				case ChartBreakdown.Year:
					dpDate.DisplayMode = CalendarMode.Decade;
					break;
			}
			drawStat();
		}

		/// <summary>
		/// Runs only when the logs folder under the application directory does not exist yet. It
		/// creates the folder, then tries three registry keys in turn and takes lunch_path from the
		/// first one that opens. A missing key or value throws and falls through to the next
		/// attempt.
		/// </summary>
		private void updateDataFromOld() {
			String pathO = AppDomain.CurrentDomain.BaseDirectory + "\\logs\\";
			if ( !System.IO.Directory.Exists( pathO ) ) {
				System.IO.Directory.CreateDirectory( pathO );
				Console.WriteLine( "check for old data" );
				String lunchPath = "";
				try {
					RegistryKey oKey = Registry.CurrentUser.OpenSubKey( "Software" ).OpenSubKey( "io" ).OpenSubKey( "on07", true );
					lunchPath = oKey.GetValue( "lunch_path" ).ToString();
				} catch {
					try {
						RegistryKey oKey = Registry.CurrentUser.OpenSubKey( "Software" ).OpenSubKey( "io" ).OpenSubKey( "on06", true );
						lunchPath = oKey.GetValue( "lunch_path" ).ToString();
					} catch {
						try {
							RegistryKey oKey = Registry.CurrentUser.OpenSubKey( "Software" ).OpenSubKey( "io" ).OpenSubKey( "on05", true );
							lunchPath = oKey.GetValue( "lunch_path" ).ToString();
						} catch {
							Console.WriteLine( "no old version aviable" );
						}
						Console.WriteLine( "no old version aviable" );
					}
					Console.WriteLine( "no old version aviable" );
				}
				// Every file in the older logs folder except seperator.txt is copied under the
				// same name; any failure is caught and reported only on the console.
				if ( lunchPath != "" ) {
					try {
						String[] logDirSize = Directory.GetFiles( lunchPath + "\\logs\\" );
						for ( int i = 0; i < logDirSize.Length; i++ ) {
							if ( System.IO.Path.GetFileName( logDirSize[i] ) != "seperator.txt" ) {
								System.IO.File.Copy( logDirSize[i], AppDomain.CurrentDomain.BaseDirectory + "\\logs\\" + System.IO.Path.GetFileName( logDirSize[i] ) );
							}
						}
						MessageBox.Show( "Statistic-Data from an older welmeRo version was successfully imported into the new version.", "Data Imported" );
					} catch {
						Console.WriteLine( "dataimport failed" );
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the adapter name has changed. Resetting the Old totals to 0 makes the
		/// next update's delta equal the whole running total. The log is created empty if missing,
		/// loaded into data, and then listeners are told to update.
		/// </summary>
		public static void openAdapter() {
			String adapterNameNow = TraceBarVisual.adapter.Name;
			if ( adapterNameNow != adapterOld ) {
				adapterOld = adapterNameNow;
				curDlOld = 0;
				curDl = 0;
				curUpOld = 0;
				curUp = 0;
				dl = 0;
				up = 0;
				String path = AppDomain.CurrentDomain.BaseDirectory + "\\logs\\";
				file = path + TraceBarVisual.adapter.Name + ".nmLog";
				if ( !System.IO.Directory.Exists( path ) ) {
					System.IO.Directory.CreateDirectory( path );
				}
				if ( !System.IO.File.Exists( file ) ) {
					System.IO.File.CreateText( file ).Close();
				}
				loadStat( file );
				if ( AdapterChanged != null ) {
					AdapterChanged( null, null );
				}
			}
		}

		/// <summary>
		/// Writes the tick count directly followed by the message, for example ticks then d12u3,
		/// and flushes at once.
		/// </summary>
		public static void Log( String logMessage, long ts, TextWriter w ) {
			w.WriteLine( "{0}{1}", ts, logMessage );
			w.Flush();
		}

		/// <summary>
		/// Echoes every line to the console and closes the reader.
		/// </summary>
		public static void DumpLog( StreamReader r ) {
			String line;
			while ( ( line = r.ReadLine() ) != null ) {
				Console.WriteLine( line );
			}
			r.Close();
		}

		public static void loadStat( String f ) {
			data.Clear();
			String line;
			StreamReader r = System.IO.File.OpenText( f );
			while ( ( line = r.ReadLine() ) != null ) {
				try {
					String[] packs = line.Split( 'd' );
					String[] pack = packs.GetValue(1).ToString().Split('u');
					int dn = Convert.ToInt32(pack.GetValue(0));
					if(dn < 0)
						dn = 0;
					int up = Convert.ToInt32(pack.GetValue(1));
					if(up < 0)
						up = 0;
					data.Add( new ChartData( dn, up, Convert.ToInt64(packs.GetValue(0))));
				} catch {
				}
			}
			r.Close();
			Console.WriteLine( "TS_COUNT: " + data.Count );
		}

		/// <summary>
		/// Raised on a timer thread; update is passed through Runtime.Sync.
		/// </summary>
		void timer_Elapsed( object sender, ElapsedEventArgs e ) {
			Runtime.Sync( p => {
				update();
			} );
		}

		/// <summary>
		/// Example: valDnSum 500 with curDlOld 420 gives curDl 80 and stores 500. If the running
		/// total falls below the stored one, the negative delta is clamped to 0.
		/// </summary>
		public void update() {
			curDl = Convert.ToInt32( TraceBarVisual.valDnSum ) - curDlOld;
			curDlOld = Convert.ToInt32( TraceBarVisual.valDnSum );
			curUp = Convert.ToInt32( TraceBarVisual.valUpSum ) - curUpOld;
			curUpOld = Convert.ToInt32( TraceBarVisual.valUpSum );
			if(curDl < 0)
				curDl = 0;
			if(curUp < 0)
				curUp=0;
			if(curDlOld < 0)
				curDlOld=0;
			if(curUpOld < 0)
				curUpOld=0;
			StreamWriter w;
			// If the adapter log cannot be opened, file is switched to error.nmLog, and later
			// updates write there too.
			try {
				w = System.IO.File.AppendText( file );
			} catch {
				file = AppDomain.CurrentDomain.BaseDirectory + "\\logs\\error.nmLog";
				w = System.IO.File.AppendText( file );
			}
			// The same tick value goes to the log and to memory, so a reload places the sample in
			// the same bucket.
			ts = DateTime.Now.Ticks;
			Log("d" + curDl + "u" + curUp, ts, w);
			data.Add( new ChartData( curDl, curUp, ts ) );
			w.Close();
			if ( IsVisible )
				drawStat();
		}

		/// <summary>
		/// updates chartData values
		/// </summary>
		public void getStatData() {
			// Day builds 24 hourly buckets of cd's date labelled from legTime. Month builds one
			// bucket per day, labelled 1 to N, for example 29 for February 2024. Year builds 12
			// monthly buckets labelled 0 to 11. Each bucket scans all of data and includes its
			// start but not its end.
			chartData.Clear();
			DateTime tsDate;
			switch ( chartBreakdown ) {
				case ChartBreakdown.Day:
					// Start time used only to print how long the Day grouping took.
					tsDate = DateTime.Now;
					for ( int i = 0; i < 24; i++ ) {
						DateTime tsStart = new DateTime(cd.Year, cd.Month, cd.Day, i, 0, 0);
						DateTime tsEnd = tsStart.AddHours(1);
						int vDn = 0;
						int vUp = 0;
						for ( int k = 0; k < data.Count; k++ ) {
							try {
								DateTime ts = new DateTime(data[k].Ts);
								if ( ts.Ticks >= tsStart.Ticks && ts.Ticks < tsEnd.Ticks ) {
									vDn = vDn + data[k].Dn;
									vUp = vUp + data[k].Up;
								}
							} catch ( Exception ex ) {
								Console.WriteLine( "Exception GET STAT DATA: {0}", ex );
							}
						}
						chartData.Add( new ChartData( vDn, vUp, legTime[i] ) );
					}
					DateTime now = new DateTime(DateTime.Now.Ticks);
					Console.WriteLine( "time needed: " + (now - tsDate) );
					break;
				case ChartBreakdown.Month:
					for ( int i = 1; i <= DateTime.DaysInMonth( cd.Year, cd.Month ); i++ ) {
						DateTime tsStart = new DateTime(cd.Year, cd.Month, i, 0, 0, 0);
						DateTime tsEnd = tsStart.AddDays(1);
						int vDn = 0;
						int vUp = 0;
						for ( int k = 0; k < data.Count; k++ ) {
							try {
								DateTime ts = new DateTime(data[k].Ts);
								if ( ts.Ticks >= tsStart.Ticks && ts.Ticks < tsEnd.Ticks ) {
									vDn = vDn + data[k].Dn;
									vUp = vUp + data[k].Up;
								}
							} catch ( Exception ex ) {
								Console.WriteLine( "Exception GET STAT DATA: {0}", ex );
							}
						}//add a new ChartData Entry to the charData list
						chartData.Add( new ChartData( vDn, vUp, i ) );
					}
					break;
				case ChartBreakdown.Year:
					for ( int i = 0; i < 12; i++ ) {
						Console.WriteLine( i );
						// Loop index 0 to 11 maps to months 1 to 12.
						DateTime tsStart = new DateTime(cd.Year, i + 1, 1);
						DateTime tsEnd = tsStart.AddMonths(1);
						int vDn = 0;
						int vUp = 0;
						for ( int k = 0; k < data.Count; k++ ) {
							try {
								DateTime ts = new DateTime(data[k].Ts);
								if ( ts.Ticks >= tsStart.Ticks && ts.Ticks < tsEnd.Ticks ) {
									vDn = vDn + data[k].Dn;
									vUp = vUp + data[k].Up;
								}
							} catch ( Exception ex ) {
								Console.WriteLine( "Exception GET STAT DATA: {0}", ex );
							}
						}
						Console.WriteLine( i );
						chartData.Add( new ChartData( vDn, vUp, i ) );
					}
					break;
			}
		}

		/// <summary>
		/// The breakdown is set on the chart before its data, so the chart sees the matching mode
		/// when the data arrives.
		/// </summary>
		private void drawStat() {
			getStatData();
			this.chart.ChartBreakdown = this.chartBreakdown;
			this.chart.ChartData = chartData;
			drawText();
		}

		/// <summary>
		/// Sums are divided by 1000 and shown as MB; averages use integer division per bucket, so
		/// 2500 over 24 buckets gives 104, shown as 0.10 MB. The heading follows the radio buttons,
		/// not chartBreakdown, and sDays index 0 matches DayOfWeek.Sunday.
		/// </summary>
		private void drawText() {
			if ( chartData.Count > 0 ) {
				int dl = 0;
				int up = 0;
				int tr = 0;
				int maxTr = 1;
				for ( int i = 0; i < chartData.Count; i++ ) {
					if ( chartData[i].Dn > maxTr ) {
						maxTr = chartData[i].Dn;
					}
					if ( chartData[i].Up > maxTr ) {
						maxTr = chartData[i].Up;
					}
				}
				for ( int i = 0; i < chartData.Count; i++ ) {
					dl += chartData[i].Dn;
					up += chartData[i].Up;
				}
				tr = dl + up;
				int dlAvr = dl / chartData.Count;
				int upAvr = up / chartData.Count;
				int trAvr = (dl + up) / chartData.Count;
				lDlTotal.Content = String.Format( "{0:n} MB", ( dl / 1000f ) );
				lUpTotal.Content = String.Format( "{0:n} MB", ( up / 1000f ) );
				lTrTotal.Content = String.Format( "{0:n} MB", ( tr / 1000f ) );
				lDnAvr.Content = String.Format( "{0:n} MB", ( dlAvr / 1000f ) );
				lUpAvr.Content = String.Format( "{0:n} MB", ( upAvr / 1000f ) );
				lTrAvr.Content = String.Format( "{0:n} MB", ( trAvr / 1000f ) );
				if ( rbDay.IsChecked == true && rbDay.IsChecked != null )
					this.lChartType.Content = "Day Statistic of: " + sDays[Convert.ToInt32( cd.DayOfWeek )] + ". " + cd.Day;
				if ( rbMonth.IsChecked == true && rbMonth.IsChecked != null )
					this.lChartType.Content = "Month Statistic of: " + sMonths[( cd.Month - 1 )] + ".";
				if ( rbYear.IsChecked == true && rbYear.IsChecked != null )
					this.lChartType.Content = "Year Statistic of: " + cd.Year;
			}
		}

		/// <summary>
		/// AdapterChanged is static, so without removing this handler the static delegate keeps a
		/// reference to the instance.
		/// </summary>
		public void Dispose() {
			AdapterChanged -= ChartView_AdapterChanged;
			this.timer.Elapsed -= timer_Elapsed;
			this.rbDay.Click -= rb_Click;
			this.rbMonth.Click -= rb_Click;
			this.rbYear.Click -= rb_Click;
			this.dpDate.SelectedDatesChanged -= dpDate_SelectedDatesChanged;
			this.dpDate.SelectionModeChanged -= dpDate_SelectionModeChanged;
			this.btnRefresh.Click -= new RoutedEventHandler(btnRefresh_Click);
			this.timer.Close();
			this.timer.Dispose();
		}
	}
}
