/*
 * Code-behind for a user control that only loads its XAML layout; its Dispose method is empty and
 * releases nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PreferencesModul.Colors
{
	/// <summary>
	/// Interaction logic for ColorPreferencesView.xaml
	/// </summary>
	public partial class ColorPreferencesView : UserControl,IDisposable
	{
		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion IDisposable Members

		public ColorPreferencesView()
		{
			this.InitializeComponent();
		}
	}
}
