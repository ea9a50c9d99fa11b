using System.Collections.Generic;

namespace WelroNex.WPF.Chart.Data {
  /// <summary>
  /// One row of a chart: a label and its values, drawn side by side.
  /// </summary>
  public class DataRow {
    public string Label { get; set; }

    public List<DataValue> DataValues { get; } = new List<DataValue>();
  }
}
