/*
 * Reads one Windows performance counter and shows its value as text, as a progress bar against the
 * highest value seen and as a history in acValue. Init picks the counter instance by category and
 * turns the help text into a tooltip. Calculate then takes a sample and assigns Value, which
 * updates the UI through Runtime.Sync. For units containing "/Sec" the value is the change in raw
 * value since the last sample, otherwise the raw value, and either is scaled by multi. A failure
 * in Init marks the item as errored, and Calculate then does nothing.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using WelroNex.AppCore;
using WelroNex.WPF.Chart;
using WelroNex.WPF.Chart.Data;
using WelroNex.WPF.Gui;
using WelroNex.WPF.Gfx;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace SyviTia.Views.Components
{
	/// <summary>
	/// Interaction logic for InfoItem.xaml
	/// </summary>
	public partial class InfoItem : IoWPFRowItem
	{
		private float val = 0f;
		        
		private float valMax = 1f;
		/// <summary>
		/// -1 marks that no earlier sample has been read yet.
		/// </summary>
		private float valueOld = -1;

		public override void Dispose()
		{
			acValue.Dispose();
			lValue.Dispose();
			lName.Dispose();
			lUnit.Dispose();
			base.Dispose();
		}

		public float Value
		{
			get => val;
			set
			{
				val = value;
				// valMax starts at 1 and only grows, so the bar shows the value as a share of the
				// peak seen.
				if (val > valMax)
				{
					valMax = val;
				}

				acValue.AddValue(value);

				if (IsVisible)
				{
					// The posted callback reads val when it runs, so it may show a newer value
					// than the one set here.
					Runtime.Sync((s) =>
					{
						// Values of 1 or below show an empty bar.
						if (val != 0 && valMax != 0 && val>1)
						{
							pbValue.Progress = val / valMax;
						}else
						{
							pbValue.Progress = 0;
						}
						lValue.Content = val.ToString(format);
					});
				}
			}
		}

		private string title;

		public string Title
		{
			get => title;
			set
			{
				title = value;
				lName.Content = value;
			}
		}

		private string unit;

		public string Unit
		{
			get => unit;
			set
			{
				unit = value;
				lUnit.Content = unit;
			}
		}
		private string desc;

		public string Desc
		{
			get => desc;
			set => desc = value;
		}
		private string format = "F2";

		public string Format
		{
			get => format;
			set => format = value;
		}

		private string counterId;

		public string CounterId
		{
			get => counterId;
			set => counterId = value;
		}

		private bool showDesc;

		public bool ShowDesc
		{
			get => showDesc;
			set => showDesc = value;
		}
         
		public InfoItem()
		{
			InitializeComponent();

			Width = double.NaN;
			HideText = true;
		}

		public InfoItem(string group, string counterId, string label, string format, string unit, float multi)
		{
			InitializeComponent();
			
			Width = double.NaN;
			HideText = true;

			GroupId = group;
			CounterId = counterId;
			Title = label;
			Text = label;
			Format = format;
			Unit = unit;
			this.multi = multi;
		}

		private float multi;
		
		public InfoItem(string group, string counterId, string label, float value, string format, string unit, string desc)
		{
			InitializeComponent();
			
			Width = double.NaN;
			HideText = true;

			GroupId = group;
			CounterId = counterId;
			Title = label;
			Text = label;
			Value = value;
			Format = format;
			Unit = unit;
			Desc = desc;
		}
		
		private System.Diagnostics.PerformanceCounter pc;
		private bool hasError = false;

		public void Init()
		{
			try
			{
				if (this.counterId == "Network Interface")
				{
					pc = new PerformanceCounter(counterId, Text, TraceBarVisual.adapter.name);
				}
				else if (this.counterId == "Processor")
				{
					var cat = new PerformanceCounterCategory("Processor");
					pc = new PerformanceCounter(counterId, Text, "_Total");
				}
				else if (this.counterId == "ProcessorPerformance")
				{
					var cat = new PerformanceCounterCategory("ProcessorPerformance");
					var insta = cat.GetInstanceNames();
					string inVal = "";
					// The last instance name returned is used, or "" if there are none.
					foreach (string inn in insta)
					{
						inVal = inn;
					}
					pc = new PerformanceCounter(counterId, Text, inVal);
				}
				else
				{
					// The true argument opens the counter read-only.
					pc = new PerformanceCounter(counterId, Text, true);
				}

				desc = pc.CounterHelp;

				var descSplit = desc.Split(new[] { "." }, StringSplitOptions.None);

				desc = "";

				// Help text is split at periods, and each piece but the last gets ".\n" with its
				// leading character dropped after the first. "A. B." becomes "A.\nB.\n".
				for (int ii = 0; ii < descSplit.Length - 1; ii++)
				{
					if (ii > 0)
					{
						descSplit[ii] = descSplit[ii].Substring(1);
					}

					desc += descSplit[ii] + ".\n";
				}

				desc += descSplit[descSplit.Length - 1];
				ToolTip = Desc;
			}
			catch
			{
				// The prefixed name marks the row as failed.
				lName.Content = "ERR > " + Title;
				hasError = true;
			}
		}

		public void Calculate()
		{
			if (!hasError)
			{
				try
				{
                    if (unit.Contains("/Sec")) {
						float currentValue;
						CounterSample cs = pc.NextSample();
						currentValue = cs.RawValue;
						// The first sample seeds valueOld, so the first rate is 0.
						if (valueOld < 0) { valueOld = currentValue; }
						// Raw values 1000 then 1500 with multi 0.001 give 0.5.
						Value = (currentValue - valueOld) * 1 * multi;
						valueOld = currentValue;
					}
					else
					{
						Value = pc.NextSample().RawValue * multi;
					}
				}
				catch
				{
					// Any failed read shows -1.
					Value = -1;
				}
			}
		}
	}
}
