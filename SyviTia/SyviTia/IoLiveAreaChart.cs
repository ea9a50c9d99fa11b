/*
 * Keeps a rolling window of RESOLUTION samples, each with a down, up and CPU value, and draws them
 * as three filled and outlined areas. AddValue puts the newest sample first and drops the oldest.
 * Unless frozen, it then recomputes the shared maximum and averages, feeds every sample to the
 * three IoLiveAreaBar objects through Runtime.SyncAndWait, records where the maximum sits and
 * updates the overlay. OnRenderSizeChanged stretches the geometry to the control size.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SyviTia {
	public class IoLiveAreaChart : Grid {
		public const int RESOLUTION = 400;
		private static int index = 0;

		public event RoutedEventHandler AnalyzingChanged;
		public double MaxValue { get; set; }

		private List<IoLiveAreaValue> liveData = new List<IoLiveAreaValue>();
		private readonly IoLiveAreaBar ioLiveAreaBarDn = new IoLiveAreaBar();
		private readonly IoLiveAreaBar ioLiveAreaBarUp = new IoLiveAreaBar();
		private readonly IoLiveAreaBar ioLiveAreaBarCp = new IoLiveAreaBar();

		private bool isExpanded;

		/// <summary>
		/// A replacement list must hold exactly RESOLUTION entries, since AddValue inserts one and
		/// then removes index RESOLUTION, which throws on a shorter list.
		/// </summary>
		public List<IoLiveAreaValue> LiveData {
			get { return liveData; }
			set { liveData = value; }
		}

		public bool IsExpanded {
			get { return isExpanded; }
			set {
				isExpanded = value;
				// Each set forwards the value to the analysis child created in the constructor.
				ioLiveAreaAnalyze.IsExpanded(value);
			}
		}

		public bool IsFrozen;

		private static ReaderWriterLockSlim liveLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
		public static string LiveLock = "";

		private readonly IoLiveAreaOverlay ioLiveAreaOverlay;
		private readonly IoLiveAreaAnalyze ioLiveAreaAnalyze;

		private double sumDn;
		private double sumUp;
		private double sumCpu;
		public double AvrDn;
		public double AvrUp;
		public double AvrCpu;

		private double w;
		private double h;
		private bool isRendering;

		/// <summary>
		/// Index of the first sample, counting from the newest at 0, whose down or up value equals
		/// MaxValue, and that value.
		/// </summary>
		private bool isMaxPositioned;
		public double MaxPos;
		public double MaxVal;

		private static readonly SolidColorBrush brushBkg = new SolidColorBrush(Color.FromArgb(110, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;
		public static readonly SolidColorBrush BrushUp = new SolidColorBrush(Color.FromArgb(110, 253, 169, 50)).GetAsFrozen() as SolidColorBrush;
		public static readonly SolidColorBrush BrushDn = new SolidColorBrush(Color.FromArgb(110, 162, 255, 000)).GetAsFrozen() as SolidColorBrush;
		public static readonly SolidColorBrush BrushCp = new SolidColorBrush(Color.FromArgb(110, 24, 161, 255)).GetAsFrozen() as SolidColorBrush;
		public static readonly Pen PenUp = new Pen(new SolidColorBrush(Color.FromArgb(255, 253, 169, 50)).GetAsFrozen() as SolidColorBrush, 1d).GetAsFrozen() as Pen;
		public static readonly Pen PenDn = new Pen(new SolidColorBrush(Color.FromArgb(255, 162, 255, 000)).GetAsFrozen() as SolidColorBrush, 1d).GetAsFrozen() as Pen;
		public static readonly Pen PenCp = new Pen(new SolidColorBrush(Color.FromArgb(255, 24, 161, 255)).GetAsFrozen() as SolidColorBrush, 1d).GetAsFrozen() as Pen;
		public static readonly Pen PenBorder = new Pen(new SolidColorBrush(Color.FromArgb(110, 0, 0, 0)).GetAsFrozen() as SolidColorBrush, 1d).GetAsFrozen() as Pen;

		public IoLiveAreaChart() {
			createData();
			RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
			ioLiveAreaBarDn.Init();
			ioLiveAreaBarUp.Init();
			ioLiveAreaBarCp.Init();

			ioLiveAreaOverlay = new IoLiveAreaOverlay(this);
			ioLiveAreaAnalyze = new IoLiveAreaAnalyze(this);

			Children.Add(ioLiveAreaOverlay);
			Children.Add(ioLiveAreaAnalyze);
		}

		private void createData()
		{
			// Prefills the window with zero samples so the first AddValue already has an element
			// at index RESOLUTION to drop.
			for (var i = 0; i < RESOLUTION; i++) {
				LiveData.Add(new IoLiveAreaValue{ValDn = 0d, ValUp = 0d, ValCpu = 0d});
			}
		}

		/// <summary>
		/// Raises AnalyzingChanged, with null sender and arguments, only when the frozen state
		/// actually flips.
		/// </summary>
		public void UnFreeze() {
			if(!IsFrozen)return;
			IsFrozen = false;
			AnalyzingChanged?.Invoke(null, null);
		}

		/// <summary>
		/// While frozen, AddValue still shifts samples into the window but leaves averages, bars
		/// and overlay untouched.
		/// </summary>
		public void Freeze() {
			if(IsFrozen)return;
			IsFrozen = true;
			AnalyzingChanged?.Invoke(null, null);
		}

		public void AddValue(double valueDn, double valueUp, double valueCp)
		{
			lock (LiveLock)
			{
				isRendering = true;
				MaxValue = valueDn;
				// Zeroed so the scan below finds the maximum of the current window alone; CPU
				// values take no part in it.
				MaxValue = 0d;
				LiveData.Insert(0, new IoLiveAreaValue { ValDn = valueDn, ValUp = valueUp, ValCpu = valueCp });
				LiveData.RemoveAt(RESOLUTION);
				// Frozen charts stop here, so the picture stays fixed while data keeps rolling.
				if (IsFrozen) return;
				sumDn = 0d;
				sumUp = 0d;
				sumCpu = 0d;
				LiveData.ForEach(p =>
				{
					if (p == null)
					{
						Console.WriteLine("LiveData AddValue Recovered");
						return;
					}

					if (p.ValDn > MaxValue) { MaxValue = (double)p.ValDn; }
					if (p.ValUp > MaxValue) { MaxValue = (double)p.ValUp; };
					sumDn += p.ValDn;
					sumUp += p.ValUp;
					sumCpu += p.ValCpu;
				});
				// Divides by the full window length, so skipped null entries count as zero: 200
				// down values of 2 beside 200 zeros give AvrDn 1.
				AvrDn = sumDn / RESOLUTION;
				AvrUp = sumUp / RESOLUTION;
				AvrCpu = sumCpu / RESOLUTION;
				ioLiveAreaBarDn.MaxValue = MaxValue;
				ioLiveAreaBarUp.MaxValue = MaxValue;
				// Down and up share one scale so their areas compare directly; CPU uses a fixed
				// top of 100.
				ioLiveAreaBarCp.MaxValue = 100d;

				sumDn = 0d;
				sumUp = 0d;
				sumCpu = 0d;
				isMaxPositioned = false;
				MaxPos = 0d;
				MaxVal = 0d;
				// The static index counter gives each sample its position, newest at 0, for the
				// bar updates and the maximum search.
				Runtime.SyncAndWait(s => {
				index = 0;
				liveData.ForEach(p => {
					ioLiveAreaBarDn.Update(index, p.ValDn);
					ioLiveAreaBarUp.Update(index, p.ValUp);
					ioLiveAreaBarCp.Update(index, p.ValCpu);
					// Down is tested before up, so when both equal the maximum in one sample
					// MaxVal comes from down; later matches are ignored.
					if(!isMaxPositioned && p.ValDn == MaxValue) {
						isMaxPositioned = true;
						MaxPos = index;
						MaxVal = p.ValDn;
					}
					if(!isMaxPositioned && p.ValUp == MaxValue) {
						isMaxPositioned = true;
						MaxPos = index;
						MaxVal = p.ValUp;
					}
					index++;
				});
				});
				ioLiveAreaOverlay.Update();
				isRendering = false;
			}
		}

		protected override void OnRender(DrawingContext dc)
		{
			w = ActualWidth;
			h = ActualHeight;
			if (w < 1d || h < 1d)
			{
				return;
			}

			dc.DrawRectangle(brushBkg, null, new Rect(0d, 0d, w, h));
			// All fills are drawn before any outline so every edge stays visible; down is filled
			// last and sits on top.
			dc.DrawGeometry(BrushCp, null, ioLiveAreaBarCp.GetGeometry());
			dc.DrawGeometry(BrushUp, null, ioLiveAreaBarUp.GetGeometry());
			dc.DrawGeometry(BrushDn, null, ioLiveAreaBarDn.GetGeometry());
			dc.DrawGeometry(null, PenCp, ioLiveAreaBarCp.GetGeometry());
			dc.DrawGeometry(null, PenUp, ioLiveAreaBarUp.GetGeometry());
			dc.DrawGeometry(null, PenDn, ioLiveAreaBarDn.GetGeometry());
			dc.DrawRectangle(null, PenBorder, new Rect(0d, 0d, w, h));
			base.OnRender(dc);
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			// X spreads RESOLUTION samples over the width, so 800 pixels give 2 per sample; Y uses
			// the full height.
			ioLiveAreaBarDn.Scale.ScaleX = this.ActualWidth / RESOLUTION;
			ioLiveAreaBarDn.Scale.ScaleY = this.ActualHeight;
			ioLiveAreaBarUp.Scale.ScaleX = this.ActualWidth / RESOLUTION;
			ioLiveAreaBarUp.Scale.ScaleY = this.ActualHeight;
			ioLiveAreaBarCp.Scale.ScaleX = this.ActualWidth / RESOLUTION;
			ioLiveAreaBarCp.Scale.ScaleY = this.ActualHeight;
			base.OnRenderSizeChanged(sizeInfo);
		}
	}
}
