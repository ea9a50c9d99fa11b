using System.Windows;
using System.Windows.Controls;

namespace SyviTia
{
	/// <summary>
	/// Interaction logic for UserControl1.xaml
	/// </summary>
	public partial class UserControl1 : UserControl
	{
		/// <summary>
		/// A placeholder control with an empty grid and no behaviour.
		/// </summary>
		public UserControl1()
		{
			this.InitializeComponent();
		}
	}
}
