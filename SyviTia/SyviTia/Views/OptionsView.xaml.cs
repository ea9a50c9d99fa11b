using System.Windows;
using System.Windows.Controls;
using WelroNex.TraceCore.Preferences;

namespace SyviTia.Views
{
	/// <summary>
	/// The options page: network and colour preferences, applied or cancelled together by the
	/// window that hosts it.
	/// </summary>
	public partial class OptionsView : UserControl
	{
		public OptionsView()
		{
			InitializeComponent();
		}

		public void Apply()
		{
			networkPreferences.Apply();
			colorPreferences.Apply();
			// At exit the main window is closed first and gone by the time this window closes.
			if (Application.Current.MainWindow != null)
				Application.Current.MainWindow.Topmost = IoTracePreferences.formOnTop;
		}

		public void Cancel()
		{
			networkPreferences.Cancel();
			colorPreferences.Restore();
		}
	}
}
