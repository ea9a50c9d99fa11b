/*
 * Forwards the options window's buttons to the embedded options view: close and apply call Apply,
 * and cancel calls Cancel. Closing is intercepted, so the window is hidden and can be shown again.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyviTia.Views
{
	/// <summary>
	/// Interaction logic for WndOptions.xaml
	/// </summary>
	public partial class WndOptions : SyviTia.Views.Components.AdWnd
	{
		/// <summary>
		/// Detaches the close button handler and disposes webAd before the base window cleanup
		/// runs.
		/// </summary>
		protected override void Dispose()
		{
			this.btnClose.Click -= btnClose_Click;

			this.webAd.Dispose();

			base.Dispose();
		}

		public WndOptions()
		{
			InitializeComponent();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.optionsView.Apply();
			this.Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.optionsView.Cancel();
			this.Close();
		}

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
			this.optionsView.Apply();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			this.optionsView.Apply();
			e.Cancel = true;
			this.Hide();
		}
	}
}
