/*
 * Lists the adapters in TraceBarVisual.adapters, colours each by whether its counters show
 * traffic, selects one and restarts monitoring on it, and binds four checkboxes to static
 * IoTracePreferences flags. The constructor hooks the handlers and then calls loadRegistry, so
 * edits change the flags in memory at once. Apply writes the flags and the selected adapter index
 * through IoRegistry, while Cancel reloads the stored values over them. Dispose unhooks the same
 * handlers the constructor attached.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;
using WelroNex.AppCore;
using WelroNex.TraceCore.Preferences;
using WelroNex.WPF.Gui;
using System.Linq;
#endregion

namespace SyviTia.Views.Components
{
    /// <summary>
    /// Interaktionslogik für NetworkPreferences.xaml
    /// </summary>
    public partial class NetworkPreferences : IoControlGrid
    {
        #region Constructor

        /// <summary>
        /// Detaches each handler the constructor attached, one for one, then clears the adapter
        /// list and disposes the checkboxes before calling the base class.
        /// </summary>
        public override void Dispose()
        {
            olAdapter.SelectionChanged -= olAdapter_SelectionChanged;
            cbAutoSelect.Checked -= cbAutoSelect_Checked;
            cbAutoSelect.Unchecked -= cbAutoSelect_Checked;
            cbAlwaysOnTop.Checked -= cbAlwaysOnTop_Checked;
            cbAlwaysOnTop.Unchecked -= cbAlwaysOnTop_Checked;

            cbStartMinimized.Checked -= cbStartMinimized_Checked;
            cbStartMinimized.Unchecked -= cbStartMinimized_Checked;
            cbStartAlwaysMinimized.Checked -= cbStartAlwaysMinimized_Checked;
            cbStartAlwaysMinimized.Unchecked -= cbStartAlwaysMinimized_Checked;

            olAdapter.Clear();
            cbAutoSelect.Dispose();
            cbAlwaysOnTop.Dispose();
            cbStartMinimized.Dispose();
            cbStartAlwaysMinimized.Dispose();

            base.Dispose();
        }

        public NetworkPreferences()
        {
            InitializeComponent();
            olAdapter.SelectionChanged += olAdapter_SelectionChanged;
            cbAutoSelect.Checked += cbAutoSelect_Checked;
            cbAutoSelect.Unchecked += cbAutoSelect_Checked;
            cbAlwaysOnTop.Checked += cbAlwaysOnTop_Checked;
            cbAlwaysOnTop.Unchecked += cbAlwaysOnTop_Checked;
            cbStartMinimized.Checked += cbStartMinimized_Checked;
            cbStartMinimized.Unchecked += cbStartMinimized_Checked;
            cbStartAlwaysMinimized.Checked += cbStartAlwaysMinimized_Checked;
            cbStartAlwaysMinimized.Unchecked += cbStartAlwaysMinimized_Checked;


            // Runs after the handlers are attached, so when loadRegistry sets IsChecked to a value
            // that differs from the current state, the matching handler fires and, for
            // cbStartMinimized, updates whether cbStartAlwaysMinimized is enabled.
            loadRegistry();
        }

        #endregion

        #region Private Functions
        private void loadRegistry()
        {
            try
            {

                // Convert.ToBoolean turns each Load result into a bool; a string it cannot parse
                // throws into the outer catch, which skips the adapter list and checkbox steps.
                IoTracePreferences.bAutoSelect = Convert.ToBoolean(IoRegistry.Load("bAutoSelect", true));
                IoTracePreferences.formOnTop = Convert.ToBoolean(IoRegistry.Load("formOnTop", true));
                IoTracePreferences.formMinStart = Convert.ToBoolean(IoRegistry.Load("formMinStart", true));
                IoTracePreferences.formMinAlways = Convert.ToBoolean(IoRegistry.Load("formMinAlways", false));

                // Index that Apply stored as the selected row's Id string.
                int selAdapter = Convert.ToInt32(IoRegistry.Load("adapter", 0));
                // Both start at 0, so if no adapter shows traffic, auto-select picks the first
                // adapter.
                int bestAdapter = 0;
                long bestSpeed = 0;
                try
                {
                    if (TraceBarVisual.adapters.Length > 0)
                    {
                        olAdapter.Clear();
                        for (int i = 0; i < TraceBarVisual.adapters.Length; i++)
                        {
                            var wpfRowItem = new IoWPFRowItem();
                            wpfRowItem.Text = TraceBarVisual.adapters[i].Name;
                            // Id is the adapter's index in TraceBarVisual.adapters; the selection
                            // handler and Apply map back through it.
                            wpfRowItem.Id = i;
                            wpfRowItem.Dragable = false;

                            // Sum of the download and upload counters' raw values; zero turns the
                            // row OrangeRed, anything else Gold, and the strictly largest sum
                            // becomes bestAdapter, so a tie keeps the earlier index. Example: sums
                            // 0, 500, 1200 give red, gold, gold and bestAdapter 2.
                            long speed = TraceBarVisual.adapters[i].dlCounter.RawValue +
                                         TraceBarVisual.adapters[i].ulCounter.RawValue;

                            wpfRowItem.GroupId = "Network Connections ";
                            if (speed == 0)
                                wpfRowItem.ColorId = System.Windows.Media.Colors.OrangeRed;
                            else
                            {
                                wpfRowItem.ColorId = System.Windows.Media.Colors.Gold;
                                if (speed > bestSpeed)
                                {
                                    bestSpeed = speed;
                                    bestAdapter = i;
                                }
                            }
                            olAdapter.Add(wpfRowItem);
                        }

                        // The busiest row is recoloured Green only when some adapter showed
                        // traffic; with all sums zero every row stays OrangeRed.
                        if (bestSpeed != 0)
                        {
                            olAdapter.Items.OfType<IoWPFRowItem>().Where(p => p.Id == bestAdapter).ToList().ForEach(
                                p => p.ColorId = System.Windows.Media.Colors.Green);
                        }
                    }
                    else
                    {
                        // The checkboxes below still show the loaded preferences.
                        MessageBox.Show("No network adapters found on this computer.");
                    }
                }
                catch
                {
                }

                try
                {
                    try
                    {
                        // With auto-select on, the busiest adapter (or index 0) is selected;
                        // otherwise the stored index, and if no row has that Id, nothing is
                        // selected.
                        if (IoTracePreferences.bAutoSelect)
                        {
                            olAdapter.Items.OfType<IoWPFRowItem>().Where(p => p.Id == bestAdapter).ToList().ForEach(
                                p =>
                                    {
                                        olAdapter.Select(p);
                                    });
                        }
                        else
                        {
                            olAdapter.Items.OfType<IoWPFRowItem>().Where(p => p.Id == selAdapter).ToList().ForEach(
                                p =>
                                    {
                                        olAdapter.Select(p);
                                    });
                        }
                    }
                    catch
                    {
                        // If selecting throws, falls back to the row with Id 0.
                        olAdapter.Items.OfType<IoWPFRowItem>().Where(p => p.Id == 0).ToList().ForEach(p =>
                                    {
                                        olAdapter.Select(p);
                                    });
                    }
                }
                catch
                {
                }

                // Called directly with null arguments, which the handler does not read, so
                // monitoring switches to whatever row is now selected; with no selection it
                // returns without change.
                olAdapter_SelectionChanged(null, null);
                cbAutoSelect.IsChecked = IoTracePreferences.bAutoSelect;
                cbAlwaysOnTop.IsChecked = IoTracePreferences.formOnTop;
                cbStartMinimized.IsChecked = IoTracePreferences.formMinStart;
                cbStartAlwaysMinimized.IsChecked = IoTracePreferences.formMinAlways;
            }
            catch
            {
                Console.WriteLine("init NET OPTIONS failed");
            }

        }


        #endregion

        #region Event Handler
        void cbStartAlwaysMinimized_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; an indeterminate null state is stored as false.
            IoTracePreferences.formMinAlways = cbStartAlwaysMinimized.IsChecked ?? false;
        }

        void cbStartMinimized_Checked(object sender, RoutedEventArgs e)
        {
            IoTracePreferences.formMinStart = cbStartMinimized.IsChecked ?? false;
            // Keeps the always-minimized box editable only while start-minimized is on; its
            // checked state and flag are left as they are.
            cbStartAlwaysMinimized.IsEnabled = IoTracePreferences.formMinStart;

        }
        void cbAlwaysOnTop_Checked(object sender, RoutedEventArgs e)
        {
            IoTracePreferences.formOnTop = cbAlwaysOnTop.IsChecked ?? false;
        }

        void cbAutoSelect_Checked(object sender, RoutedEventArgs e)
        {
            IoTracePreferences.bAutoSelect = cbAutoSelect.IsChecked ?? false;

        }

        void olAdapter_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (olAdapter.SelectedControls.Count == 0)
                return;

            // Uses only the first selected row: monitoring is stopped and restarted on the adapter
            // at that row's Id, the shared current adapter is set, autoLineSpeed goes back to 1
            // and ResetAll is called.
            TraceBarVisual.monitor.StopMonitoring();
            TraceBarVisual.monitor.StartMonitoring(TraceBarVisual.adapters[((IoWPFRowItem)olAdapter.SelectedControls[0]).Id]);
            TraceBarVisual.adapter = TraceBarVisual.adapters[((IoWPFRowItem)olAdapter.SelectedControls[0]).Id];
            IoTracePreferences.autoLineSpeed = 1f;
            TraceBarVisual.ResetAll();
        }

        #endregion

        /// <summary>
        /// Re-reads the stored values, discarding flag changes made since the last Apply, and
        /// rebuilds and reselects the adapter list, which can restart monitoring.
        /// </summary>
        public void Cancel()
        {
            loadRegistry();
        }

        /// <summary>
        /// Persists the four flags as they stand; the adapter index is saved as a string only when
        /// a row is selected, otherwise the previously stored index stays.
        /// </summary>
        public void Apply()
        {
            IoRegistry.Save("bAutoSelect", IoTracePreferences.bAutoSelect);
            IoRegistry.Save("formOnTop", IoTracePreferences.formOnTop);
            IoRegistry.Save("formMinStart", IoTracePreferences.formMinStart);
            IoRegistry.Save("formMinAlways", IoTracePreferences.formMinAlways);
            if (olAdapter.SelectedControls.Count > 0)
            {
                IoRegistry.Save("adapter", ((IoWPFRowItem)olAdapter.SelectedControls[0]).Id.ToString());
            }
        }

    }
}
