/*
 * Shows a crash window that displays a live view of the main window beside the error message and
 * stack trace, then minimizes the main window. It asks registered handlers for recovery entries
 * and lists them, and the Send button closes it with a true dialog result.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using WelroNex.WPF.Gui;
using WelroNex.WPF.Gui.Exceptions;

namespace CrashHandler
{
    /// <summary>
    /// Interaction logic for WndCrashLog.xaml
    /// </summary>
    public partial class WndCrashLog : IoWPFGlassWnd
    {
        public Exception Exception
        {
            get { return exception; }
            set
            {
                // A null assignment is ignored, so the previous exception and its texts stay
                // shown.
                if (value == null) return;
                exception = value;
                tbStack.Text = value.StackTrace;
                tbError.Text = value.Message;
            }
        }
        private Exception exception;

        public WndCrashLog()
        {
            
            InitializeComponent();
			try
			{
				// The VisualBrush renders the main window live and does not copy pixels; if
				// building it fails, a gray "Not Captured" placeholder is shown instead.
				VisualBrush screenshotBrush = new VisualBrush(Application.Current.MainWindow);
				screen.Background = screenshotBrush;
			}
			catch (Exception)
			{
				screen.Background = Brushes.Gray;
				screen.Content = "Not Captured";
			}
			Application.Current.MainWindow.WindowState = WindowState.Minimized;
            Topmost = true;
            // Handlers must run before the count check so their entries are already in the list;
            // with no entries, one placeholder item is shown.
            CrashRecoverSystem.InvokeOnRecoverData();
            if (CrashRecoverSystem.RecoverData.Count == 0)
			{
				olActions.Add(new ActionItem() { Text = "Nothing found to Backup" });
			}
			else
			{
				CrashRecoverSystem.RecoverData.ForEach((p)=>
				{
					olActions.Add(new ActionItem() { Message = p.Message, GroupId = p.Group, Action = p.Action, IoImageResources = WelroNex.WPF.Resources.ImageDefinitions.img16x16_icons_savefile_page_add });
				});
			}
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void tbFeedback_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
    }
}
