/*
 * Embeds a ChartContainer in a Windows Forms Panel. The constructor creates the chart, places it
 * in an ElementHost docked to fill the panel and exposes it through the public WPFChart field.
 */
using System.ComponentModel;
using System.Windows.Forms.Integration;
using System.Windows.Forms;

namespace WelroNex.WPF.Chart {
  public class WPFChartFormsHost : Panel {

    private System.ComponentModel.IContainer components;
    private ElementHost elementHost;
    public ChartContainer WPFChart;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }

    public WPFChartFormsHost() {
      InitializeComponent();
    
      WPFChart = new ChartContainer();

      WPFChart.Name = "WPFChart";

      elementHost = new ElementHost();
      elementHost.Dock = DockStyle.Fill;
 
      elementHost.Child = WPFChart;
      Controls.Add(elementHost);
    }


  }
}
