/*
 * Shows a list of Windows performance counter readings. The constructor builds the item list,
 * numbers the items and adds them to olDetails, then initialises each item and shows the adapter
 * name. It then starts a timer that recalculates every item once a second. The items are created
 * once, and the same objects serve both the display and the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SyviTia.Views.Components;
using System.Timers;

namespace SyviTia.Views
{
    /// <summary>
    /// Interaction logic for DetailView.xaml
    /// </summary>
    public partial class DetailView : UserControl
    {
        private List<InfoItem> availableItems = new List<InfoItem>();
        private System.Timers.Timer timerUpdate = new System.Timers.Timer();

        public DetailView()
        {
            InitializeComponent();

            // Order matters: the items must exist before createInfos numbers them, and init runs
            // on the same list afterwards.
            createAvailableItems();
            createInfos();

            init();

            // Setting Enabled already starts the timer, and AutoReset keeps Elapsed firing every
            // 1000 ms. Elapsed runs on a thread-pool thread, not the UI thread.
            timerUpdate.Interval = 1000;
            timerUpdate.Enabled = true;
            timerUpdate.Start();
            timerUpdate.AutoReset = true;
            timerUpdate.Elapsed += new System.Timers.ElapsedEventHandler(timerUpdate_Tick);
        }

        private void init()
        {
            availableItems.ForEach(item => item.Init());

            try
            {
                // Any exception while reading the adapter name is swallowed, so the label stays as
                // the XAML defines it.
                lAdapter.Content = TraceBarVisual.adapter.name;
            }
            catch { }
        }

        private void createAvailableItems()
        {
            // Each item takes a group label, a Windows performance counter category and counter
            // name, a .NET numeric format (F2 gives two decimals, F0 none), a unit label and a
            // factor matching that unit. For example, committed bytes times 0.000001 shows
            // 2,000,000,000 as 2000.00 Mb.
            availableItems.Add(new InfoItem("Memory", "Memory", "% Committed Bytes In Use", "F2", "%", 1f));
            availableItems.Add(new InfoItem("Memory", "Memory", "Available MBytes", "F2", "Mb", 1f));
            availableItems.Add(new InfoItem("Memory", "Memory", "Commit Limit", "F2", "Mb", 0.000001f));
            availableItems.Add(new InfoItem("Memory", "Memory", "Committed Bytes", "F2", "Mb", 0.000001f));

			// The counter already reports MHz, so 3,400 shows as 3400.00 MHz.
			availableItems.Add(new InfoItem("System", "ProcessorPerformance", "Processor Frequency", "F2", "MHz", 1f));

			availableItems.Add(new InfoItem("System", "Processor", "DPC Rate", "F2", "Rate", 1f));
            availableItems.Add(new InfoItem("System", "Processor", "DPCs Queued/sec", "F2", "DPC/Sec", 1f));
            availableItems.Add(new InfoItem("System", "Processor", "Interrupts/sec", "F2", "Interr./Sec", 1f));

			availableItems.Add(new InfoItem("Packets", "Network Interface", "Output Queue Length", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Outbound Discarded", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Outbound Errors", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received Discarded", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received Errors", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received Non-Unicast/sec", "F0", "Packets/Sec", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received Unicast/sec", "F0", "Packets/Sec", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received Unknown", "F0", "Packets", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Received/sec", "F0", "Packets/Sec", 1f));

            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Sent/sec", "F0", "Packets/Sec", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Sent Non-Unicast/sec", "F0", "Packets/Sec", 1f));
            availableItems.Add(new InfoItem("Packets", "Network Interface", "Packets Sent Unicast/sec", "F0", "Packets/Sec", 1f));

			// Per-second byte counters use 0.001, so 250,000 bytes/sec reads 250.00 Kb/Sec.
			availableItems.Add(new InfoItem("General", "Network Interface", "Bytes Received/sec", "F2", "Kb/Sec", (float)(0.001f)));
            availableItems.Add(new InfoItem("General", "Network Interface", "Bytes Sent/sec", "F2", "Kb/Sec", (float)(0.001f)));
            availableItems.Add(new InfoItem("General", "Network Interface", "Bytes Total/sec", "F2", "Kb/Sec", (float)(0.001f)));
            availableItems.Add(new InfoItem("General", "Network Interface", "Current Bandwidth", "F0", "MB / Sec", (float)(0.000001f)));
        }

        private void createInfos()
        {
            // The lambda captures i, so items get Ids 0, 1, 2 and so on in list order before they
            // are added to olDetails.
            int i = 0;
            availableItems.ForEach(item => { item.Id = i; olDetails.Add(item); i++; });
        }

        private void update()
        {
            // Skips an empty list and any null entry. Each Calculate call runs on the timer's
            // thread.
            if (availableItems != null && availableItems.Count > 0)
                availableItems.ForEach(item => { if (item != null) item.Calculate(); });
        }

        #region Events
        /// <summary>
        /// Called once per second by the timer, and only forwards to update.
        /// </summary>
        private void timerUpdate_Tick(Object sender, EventArgs e)
        {
            update();
        }
        #endregion
    }
}
