using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WelroNex.WPF.Chart.Data;

namespace WelroNex.WPF.Chart {
  /// <summary>
  /// Draws ChartData as bars: one group a row, DataWidth wide, one bar a value in its Brush and
  /// Pen, scaled so that MaxValue reaches the top. Its width is the row count times DataWidth.
  /// </summary>
  public class ChartCanvas : Canvas {
    private ChartData chartData;
    private double dataWidth = 16;
    private double maxValue;

    /// <summary>
    /// Raised when the largest value in ChartData changes.
    /// </summary>
    public event EventHandler MaxValueChanged;

    /// <summary>
    /// The container that shows this canvas; its Unit follows the values in the tool tip.
    /// </summary>
    public ChartContainer ChartContainer { get; set; }

    public ChartData ChartData {
      get { return chartData; }
      set {
        listen(chartData, false);
        chartData = value;
        listen(chartData, true);
        update();
        InvalidateMeasure();
      }
    }

    /// <summary>
    /// The width one row takes.
    /// </summary>
    public double DataWidth {
      get { return dataWidth; }
      set {
        dataWidth = value;
        InvalidateMeasure();
        InvalidateVisual();
      }
    }

    public double MaxValue {
      get { return maxValue; }
    }

    private void listen(ChartData data, bool on) {
      if (data == null)
        return;
      foreach (DataRow row in data)
        foreach (DataValue v in row.DataValues) {
          if (on)
            v.Changed += value_Changed;
          else
            v.Changed -= value_Changed;
        }
    }

    private void value_Changed(object sender, EventArgs e) {
      update();
    }

    private void update() {
      double max = 0;
      if (chartData != null)
        foreach (DataRow row in chartData)
          foreach (DataValue v in row.DataValues)
            if (v.Value > max)
              max = v.Value;

      if (max != maxValue) {
        maxValue = max;
        if (MaxValueChanged != null)
          MaxValueChanged(this, EventArgs.Empty);
      }
      InvalidateVisual();
    }

    protected override Size MeasureOverride(Size constraint) {
      base.MeasureOverride(constraint);
      return new Size(chartData == null ? 0 : chartData.Count * dataWidth, 0);
    }

    protected override void OnRender(DrawingContext dc) {
      base.OnRender(dc);
      if (chartData == null || maxValue <= 0)
        return;

      for (int r = 0; r < chartData.Count; r++) {
        var values = chartData[r].DataValues;
        if (values.Count == 0)
          continue;
        // One pixel stays free on each side of a row, so neighbouring groups keep apart.
        double barWidth = Math.Max(0, (dataWidth - 2) / values.Count);
        for (int i = 0; i < values.Count; i++) {
          double h = Math.Max(0, values[i].Value) / maxValue * ActualHeight;
          dc.DrawRectangle(values[i].Brush, values[i].Pen, new Rect(r * dataWidth + 1 + i * barWidth, ActualHeight - h, barWidth, h));
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      DataValue v = valueAt(e.GetPosition(this));
      if (v == null)
        ToolTip = null;
      else if (ChartContainer != null)
        ToolTip = v.Label + v.Value.ToString("F1") + " " + ChartContainer.Unit;
      else
        ToolTip = v.Label;
    }

    private DataValue valueAt(Point p) {
      if (chartData == null || dataWidth <= 0 || p.X < 0)
        return null;
      int r = (int)(p.X / dataWidth);
      if (r >= chartData.Count || chartData[r].DataValues.Count == 0)
        return null;
      var values = chartData[r].DataValues;
      int i = (int)((p.X - r * dataWidth - 1) / ((dataWidth - 2) / values.Count));
      return values[Math.Max(0, Math.Min(values.Count - 1, i))];
    }
  }
}
