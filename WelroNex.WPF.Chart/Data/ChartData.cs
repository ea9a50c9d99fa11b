using System.Collections.Generic;

namespace WelroNex.WPF.Chart.Data {
  /// <summary>
  /// The rows of a chart in drawing order, one group of bars each.
  /// </summary>
  public class ChartData : List<DataRow> {
  }
}
