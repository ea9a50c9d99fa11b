using System.Windows.Controls;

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
		}

		public void Cancel()
		{
			networkPreferences.Cancel();
			colorPreferences.Restore();
		}
	}
}
