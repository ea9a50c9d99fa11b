/*
 * Registration window derived from AdWnd. Its serial and buy buttons call ExternalSites to open
 * the serial and shop sites, and its close button closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using SyviTia.Views.Components;

namespace SyviTia.Views
{
	/// <summary>
	/// Interaction logic for WndRegister.xaml
	/// </summary>
	public partial class WndRegister : AdWnd
	{
		public WndRegister()
			: base()
		{
			InitializeComponent();
		}

		private void btnSerial_Click(object sender, RoutedEventArgs e)
		{
			ExternalSites.OpenSerial();
		}

		private void btnBuy_Click(object sender, RoutedEventArgs e)
		{
			ExternalSites.OpenShop();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
