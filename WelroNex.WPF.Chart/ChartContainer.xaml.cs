/*
 * Hosts a chart canvas inside a scroll viewer with a left-hand axis of three guide lines and max,
 * half and zero labels, plus two header dropdowns. ChartData and Scale are passed on to the
 * canvas, and Scale stretches it horizontally through one shared ScaleTransform that the
 * constructor sets as the canvas RenderTransform. When the canvas raises MaxValueChanged, the axis
 * labels are rewritten with the unit. When the static preference colours change, the lines and
 * labels are restyled. Dispose must run to detach both handlers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using WelroNex.WPF.Gui;
using WelroNex.WPF.Chart.Data;
using System.Windows.Controls;

namespace WelroNex.WPF.Chart {
  /// <summary>
  /// Interaction logic for ChartContainer.xaml.
  /// </summary>
  public partial class ChartContainer : IoControlGrid {
    private Data.ChartData chartData;
    /// <summary>
    /// Read only when MaxValueChanged fires, so setting Unit does not relabel the axis until the
    /// canvas maximum next changes.
    /// </summary>
    private string unit;
    private double scale;

    /// <summary>
    /// ColorsChanged is reached through the type, so it is a static event; without this removal it
    /// would keep the container alive and keep restyling it.
    /// </summary>
    public override void Dispose() {
      chartCanvas.MaxValueChanged -= chartCanvas_MaxValueChanged;
      IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;

      base.Dispose();
    }

    /// <summary>
    /// Sets/retrieves the ChartData object
    /// </summary>
    public ChartData ChartData {
      get { return chartData; }
      set {
        chartData = value;
        chartCanvas.ChartData = value;
      }
    }
    public string Unit {
      get { return unit; }
      set { unit = value; }
    }
    public double Scale {
      get { return scale; }
      set {
        scale = value;
        // Only X is scaled: for example, Scale 2 draws bars twice as wide at the same height. A
        // render transform leaves the canvas layout size and the scroll extent unchanged.
        scaleTransform.ScaleX = scale;
        InvalidateVisual();
      }
    }

    /// <summary>
    /// Created once and mutated in place by Scale, so the canvas always holds this same instance.
    /// </summary>
    internal ScaleTransform scaleTransform = new ScaleTransform(1, 1);

    /// <summary>
    /// Sets the Header1 dropdown.
    /// </summary>
    public IoWPFDropDownButton DropDownFilter1 { get; set; }
    
    /// <summary>
    /// Sets the Header2 dropdown.
    /// </summary>
    public IoWPFDropDownButton DropDownFilter2 { get; set; }

    /// <summary>
    /// Consructor.
    /// </summary>
    public ChartContainer() {
      this.InitializeComponent();
      // Exposes the dropdowns declared in XAML, so callers can configure them without the
      // generated field names.
      DropDownFilter1 = IoDropDownFilter1;
      DropDownFilter2 = IoDropDownFilter2;

      // NaN makes the container size itself to its parent instead of a fixed height.
      Height = double.NaN;

      // Inherited by child elements, so guide lines and bars render with hard pixel edges and no
      // anti-aliasing.
      RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);

      chartCanvas.DataWidth = 16;
      // Gives the canvas a reference back to this container.
      chartCanvas.ChartContainer = this;

      Unit = "MT";

      chartCanvas.MaxValueChanged += chartCanvas_MaxValueChanged;
      IoWPFPreferences.ColorsChanged += IoWPFPreferences_ColorsChanged;

      // Applies the current colours now; the handler above only covers later changes.
      setColors();

      chartCanvas.RenderTransform = scaleTransform;
    }

    private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e) {
      setColors(); 
    }

    private void setColors() {
      line1.Stroke = IoWPFPreferences.ColorControlFgr;
      line2.Stroke = IoWPFPreferences.ColorControlFgr;
      line3.Stroke = IoWPFPreferences.ColorControlFgr;

      lMax1.Foreground = IoWPFPreferences.ColorControlFgr;
      lMin1.Foreground = IoWPFPreferences.ColorControlFgr;
      lHalf1.Foreground = IoWPFPreferences.ColorControlFgr;
    }

    private void chartCanvas_MaxValueChanged(object sender, EventArgs e) {
      // With MaxValue 80 and unit "MT", the labels read "80.0 MT", "40.0 MT" and "0.0 MT". The
      // formatting follows the current culture.
      double v2 = chartCanvas.MaxValue / 2;
      lMax1.Text = chartCanvas.MaxValue.ToString("F1") + " " + unit;
      lHalf1.Text = v2.ToString("F1") + " " + unit;
      lMin1.Text = "0.0 " + unit;
    }

#region Overrides

    protected override void OnRender(DrawingContext dc) {
      // Keeps the canvas as tall as the container on every render pass, before the base draws.
      chartCanvas.Height = ActualHeight;
      base.OnRender(dc);
    }

#endregion

    /// <summary>
    /// Fills the canvas with 50 rows of 4 random values in [0, 100). Each value position shares one
    /// frozen brush and pen, and fills use lower alpha than outlines. Frozen brushes and pens are
    /// immutable and can be shared by all 50 rows.
    /// </summary>
    public void test() {
      Random r = new Random();

      System.Windows.Media.Brush b1 = new SolidColorBrush(Color.FromArgb(120, 250, 130, 0));
      System.Windows.Media.Brush b2 = new SolidColorBrush(Color.FromArgb(120, 200, 250, 0));
      System.Windows.Media.Brush b3 = new SolidColorBrush(Color.FromArgb(120, 0, 180, 250));
      System.Windows.Media.Brush b4 = new SolidColorBrush(Color.FromArgb(120, 240, 240, 0));

      b1.Freeze();
      b2.Freeze();
      b3.Freeze();
      b4.Freeze();

      System.Windows.Media.Pen p1 = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(200, 250, 130, 0)), 0.75);
      System.Windows.Media.Pen p2 = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(200, 200, 250, 0)), 0.75);
      System.Windows.Media.Pen p3 = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(200, 0, 180, 250)), 0.75);
      System.Windows.Media.Pen p4 = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(200, 240, 240, 0)), 0.75);

      p1.Freeze();
      p2.Freeze();
      p3.Freeze();
      p4.Freeze();

      ChartData cd = new ChartData();
      for (int row = 0; row < 50; row++) {
        DataRow dr = new DataRow();
        dr.Label = row.ToString();
        for (int val = 0; val < 4; val++) {
          // For row 3 and value 2 the label is "3 - 2 : ".
          DataValue v = new DataValue() { Value = r.NextDouble() * 100, Label = dr.Label + " - " + val + " : " };
          if (val == 0) {
            v.Brush = b1;
            v.Pen = p1;
          }
          else if (val == 1) {
            v.Brush = b2;
            v.Pen = p2;
          }
          else if (val == 2) {
            v.Brush = b3;
            v.Pen = p3;
          }
          else {
            v.Brush = b4;
            v.Pen = p4;
          }

          dr.DataValues.Add(v);

        }
        cd.Add(dr);
      }

      // Assigned straight to the canvas, so the chartData field and the ChartData getter do not
      // see this data.
      chartCanvas.ChartData = cd;
    }

    public void setWidth(double width) {
      // This is the untransformed width; Scale stretches it visually on top of this.
      chartCanvas.Width = width;
    }

    public void setScrollOffsetV(double vOffset) {
      scrollViewer.ScrollToVerticalOffset(vOffset);
    }

    public void setScrollOffsetH(double hOffset) {
      scrollViewer.ScrollToHorizontalOffset(hOffset);
    }


  }
}
