/*
 * Plots two values per slot (Dn and Up, each in its own brush and pen) on chartCanvas.
 * createChartData builds a fresh grid of zeroed rows sized by the breakdown: 24 for Day, 31 for
 * Month, 12 for Year. Setting ChartData fills those rows in order, zeroes any left over and scales
 * the chart to the largest value. Changing ChartBreakdown rebuilds the grid without refilling it,
 * so data must be assigned again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using WelroNex.WPF.Chart.Data;

namespace SyviTia.Views.Components
{
	/// <summary>
	/// Interaction logic for Chart.xaml
	/// </summary>
	public partial class Chart : UserControl
	{
		public List<ChartData> ChartData
		{
			get => chartData;
			set
			{
				chartData = value;

				// A null list leaves the current rows unchanged.
				if (value != null) { updateChartData(); }
			}
		}
		
		private ChartBreakdown chartBreakdown = ChartBreakdown.Day;

		public ChartBreakdown ChartBreakdown
		{
			get => chartBreakdown;
			set
			{
				if (chartBreakdown == value) { return; }
                chartBreakdown = value;

                // Labels take their date from ChartView.cd before the grid is rebuilt.
                chartLabels.Date = ChartView.cd;
                chartLabels.ChartBreakdown = value;
                
				createChartData();

				
			}
		}

		public Chart()
		{
			InitializeComponent();

			createChartData();

			chartCanvas.Background = new LinearGradientBrush(new GradientStopCollection
			{
				new GradientStop(Color.FromArgb(100,0,0,0), 0.0).GetAsFrozen() as GradientStop,
				new GradientStop(Color.FromArgb(240, 10,20,40), 1.0).GetAsFrozen() as GradientStop
			}.GetAsFrozen() as GradientStopCollection, 90);

		}

		private void updateChartData()
		{
			chartLabels.Date = ChartView.cd;
			chartLabels.ChartBreakdown = chartBreakdown;

			int i = 0;
			double maxValue = 0;
			chartData.ForEach((p)=> {

				// A null entry is skipped without advancing i, so later entries move up one slot.
				if (p == null) { return; }

				if (p.Dn > maxValue) { maxValue = p.Dn; }
				if (p.Up > maxValue) { maxValue = p.Up; }

				data[i].DataValues[0].Value = p.Dn;
				data[i].DataValues[1].Value = p.Up;
				// Values are scaled by 0.001 and rounded to one decimal, so Dn = 2500 gives the
				// label "2.5 MB".
				data[i].DataValues[0].Label = Math.Round(p.Dn * 0.001,1) + " MB";
				data[i].DataValues[1].Label = Math.Round(p.Up * 0.001,1) + " MB";
				i++;
			});
			// Rows past the entries, such as the 29th to 31st in February, show 0.
			for (; i < data.Count; i++)
			{
				data[i].DataValues[0].Value = 0;
				data[i].DataValues[1].Value = 0;
				data[i].DataValues[0].Label = "";
				data[i].DataValues[1].Label = "";
			}

			// maxValue starts at 0, so an empty list leaves the scale at 0.
			chartValues.MaxValue = maxValue;
		}

		List<ChartData> chartData;

		private WelroNex.WPF.Chart.Data.ChartData data;

		private void createChartData()
		{
			data = new WelroNex.WPF.Chart.Data.ChartData();

			int maxItems = 0;


			switch (chartBreakdown)
			{
				case ChartBreakdown.Day:
					chartCanvas.DataWidth = 20;
					maxItems = 24;
					break;
				case ChartBreakdown.Month:
					chartCanvas.DataWidth = 16;
					maxItems = 31;
					break;
				case ChartBreakdown.Year:
					chartCanvas.DataWidth = 40;
					maxItems = 12;
					break;
				default:
					// Any breakdown other than Day, Month or Year throws here.
					throw new ArgumentOutOfRangeException();
			}

			for (var i = 0; i < maxItems; i++)
			{
				var dataRow = new DataRow
				{
					Label = ""+i
				};

				for (var d = 0; d < 2; d++)
				{
					var dv = new DataValue
					{
						Value = 0,
						Label = ""
					};

					// Value 0 holds Dn with brush1 and pen1, and value 1 holds Up with brush2 and
					// pen2, matching the order updateChartData writes.
					if (d == 0)
					{
						dv.Brush = brush1;
						dv.Pen = pen1;
					}
					else if (d == 1)
					{
						dv.Brush = brush2;
						dv.Pen = pen2;
					}
					
					dataRow.DataValues.Add(dv);
				}

				data.Add(dataRow);
			}

			chartCanvas.ChartData = data;
		}

		private static readonly SolidColorBrush brush2 = new SolidColorBrush(Color.FromArgb(110, 253, 169, 50)).GetAsFrozen() as SolidColorBrush;
		private static readonly SolidColorBrush brush1 = new SolidColorBrush(Color.FromArgb(110, 162, 255, 0)).GetAsFrozen() as SolidColorBrush;
		private static readonly Pen pen2 = new Pen(new SolidColorBrush(Color.FromArgb(255, 253, 169, 50)).GetAsFrozen() as SolidColorBrush, 1).GetAsFrozen() as Pen;
		private static readonly Pen pen1 = new Pen(new SolidColorBrush(Color.FromArgb(255, 162, 255, 0)).GetAsFrozen() as SolidColorBrush, 1).GetAsFrozen() as Pen;
	}
}
