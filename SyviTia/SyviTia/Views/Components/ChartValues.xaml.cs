/*
 * Labels a chart's value axis: setting MaxValue writes five labels at 100, 75, 50, 25 and 0
 * percent of it, each formatted by getFormat.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SyviTia.Views.Components {
    /// <summary>
    /// Interaction logic for ChartValues.xaml
    /// </summary>
    public partial class ChartValues : UserControl {
        private double maxValue;
        public double MaxValue {
            get {
                return maxValue;
            }
            set {
                maxValue = value;
                val100.Content = getFormat(value);
                val75.Content = getFormat(value * 0.75);
                val50.Content = getFormat(value * 0.5);
                val25.Content = getFormat(value * 0.25);
                val0.Content = getFormat(0);
            }
        }

        public ChartValues() {
            InitializeComponent();
        }

        private string getFormat(double val) {
            // Divides by 1000 and rounds to one decimal, so 1536 becomes "1.5 MB".
            return Math.Round(val * 0.001, 1) + " MB";
        }
    }
}
