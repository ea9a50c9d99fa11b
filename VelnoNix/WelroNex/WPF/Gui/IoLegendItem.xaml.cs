using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui {
	/// <summary>
	/// Interaction logic for IoLegendItem.xaml
	/// </summary>
	public partial class IoLegendItem : Grid {
		/// <summary>
		/// Builds colorRect and label from the XAML; both are null before this.
		/// </summary>
		public IoLegendItem() {
			this.InitializeComponent();
		}
	}
}
