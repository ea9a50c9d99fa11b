using System;
using System.Windows.Media;

namespace WelroNex.WPF.Chart.Data {
  /// <summary>
  /// One bar: its value, label, fill and outline. Changed is raised on every write, so a canvas
  /// that shows the value draws it again.
  /// </summary>
  public class DataValue {
    private double value;
    private string label;
    private Brush brush;
    private Pen pen;

    public event EventHandler Changed;

    public double Value {
      get { return value; }
      set { this.value = value; onChanged(); }
    }

    public string Label {
      get { return label; }
      set { label = value; onChanged(); }
    }

    public Brush Brush {
      get { return brush; }
      set { brush = value; onChanged(); }
    }

    public Pen Pen {
      get { return pen; }
      set { pen = value; onChanged(); }
    }

    private void onChanged() {
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }
  }
}
