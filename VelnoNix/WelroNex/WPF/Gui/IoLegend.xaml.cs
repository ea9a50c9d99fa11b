using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// Interaction logic for IoLegend.xaml
    /// </summary>
    public partial class IoLegend : Expander
    {
        public IoLegend()
        {
            this.InitializeComponent();
            // Removes any children declared in XAML, so the legend starts empty.
            ClearItems();
        }

        public void ClearItems()
        {
            ItemsPanel.Children.Clear();
        }

        /// <summary>
        /// not fast, not safe with intensive calls
        /// adds an item to the legend
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="color">color represented</param>
        public void AddItem(string text, Color color)
        {
            IoLegendItem item = new IoLegendItem();

            item.label.Content = text;
            SolidColorBrush scb = new SolidColorBrush(color);
            // Freezing makes the brush unmodifiable, so later changes to the colour cannot alter
            // this item.
            scb.Freeze();
            item.colorRect.Fill = scb;
            ItemsPanel.Children.Add(item);
        }

        /// <summary>
        /// adds an item to the legend
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="brush">brush represented</param>
        public void AddItem(string text, Brush brush)
        {
            IoLegendItem item = new IoLegendItem();

            item.label.Content = text;
            // The brush is used as given and is not frozen, so later changes to it show in the
            // legend.
            item.colorRect.Fill = brush;
            ItemsPanel.Children.Add(item);
        }
    }
}
