/*
 * Runs a NetworkMonitor on the loopback adapter while real TCP traffic crosses a local socket
 * pair, so that the monitor's one-second samples have something to measure. A helper sends 256 KB
 * per step and keeps the highest speeds it reads after each step. The first test checks that
 * speeds and totals rise while monitoring. It then checks that, after StopMonitoring, more traffic
 * leaves the totals unchanged and the speeds at 0. The second test removes the download counter
 * mid-run and expects the timer's sample to go on without error, with zero speeds and frozen
 * totals.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SyviTia;
using Xunit;

namespace Nettrace.Tests
{
    public class NetworkMonitorTests
    {
        /// <summary>
        /// Sends 256 KB over 127.0.0.1 every 100 ms for the given number of steps, while the monitor runs.
        /// Returns the highest download and upload speed the monitor showed meanwhile.
        /// </summary>
        static double[] SendOverLoopback(NetworkMonitor monitor, int steps)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
            // the client connects.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            double maxDn = 0, maxUp = 0;
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var server = listener.AcceptTcpClient())
                {
                    // The server side is read until Read returns 0, so the client's writes never
                    // stall on full socket buffers.
                    var drain = Task.Run(() =>
                    {
                        var buffer = new byte[65536];
                        var stream = server.GetStream();
                        while (stream.Read(buffer, 0, buffer.Length) > 0) { }
                    });
                    var data = new byte[256 * 1024];
                    for (int i = 0; i < steps; i++)
                    {
                        client.GetStream().Write(data, 0, data.Length);
                        // Speeds change only once a second, so polling every 100 ms sees each
                        // sample and keeps the peak.
                        Thread.Sleep(100);
                        if (monitor.DnSpeed > maxDn) maxDn = monitor.DnSpeed;
                        if (monitor.UpSpeed > maxUp) maxUp = monitor.UpSpeed;
                    }
                    // Closing the send direction makes the drain's Read return 0 and ends that
                    // task, and Wait caps the wait at 5 s.
                    client.Client.Shutdown(SocketShutdown.Send);
                    drain.Wait(5000);
                }
            }
            listener.Stop();
            return new[] { maxDn, maxUp };
        }

        [Fact]
        public void Monitor_ShowsLoopbackTrafficAsSpeedAndTotals_AndNothingAfterStop()
        {
            // Single throws unless exactly one instance is named "lo", so this test needs such an
            // adapter.
            NetworkAdapter loopback = NetworkAdapter.GetAdapters().Single(p => p.Name == "lo");
            var monitor = new NetworkMonitor();

            // 25 steps of at least 100 ms each run for 2.5 s or more, so at least two timer
            // samples fall inside.
            monitor.StartMonitoring(loopback);
            double[] max = SendOverLoopback(monitor, 25);

            // 256 KB every 100 ms is about 2,600 KB/s each way.
            Assert.True(max[0] > 500, "download speed " + max[0]);
            Assert.True(max[1] > 500, "upload speed " + max[1]);
            Assert.True(monitor.DnSum > 1000, "download total " + monitor.DnSum);
            Assert.True(monitor.UpSum > 1000, "upload total " + monitor.UpSum);

            monitor.StopMonitoring();
            // The 15 steps that follow run for at least 1.5 s, longer than one timer period, so
            // any sample taken after the stop would show here.
            double dnSum = monitor.DnSum, upSum = monitor.UpSum;
            SendOverLoopback(monitor, 15);

            Assert.Equal(dnSum, monitor.DnSum);
            Assert.Equal(upSum, monitor.UpSum);
            Assert.Equal(0, monitor.DnSpeed);
            Assert.Equal(0, monitor.UpSpeed);
        }

        [Fact]
        public async Task Monitor_AdapterGoneWhileSampling_ShowsNoSpeedAndKeepsTotals()
        {
            NetworkAdapter loopback = NetworkAdapter.GetAdapters().Single(p => p.Name == "lo");
            var monitor = new NetworkMonitor();
            monitor.StartMonitoring(loopback);
            Task traffic = Task.Run(() => SendOverLoopback(monitor, 60));
            // This waits up to 3 s for the first sample that has seen traffic.
            for (int i = 0; i < 30 && monitor.DnSpeed == 0; i++)
                Thread.Sleep(100);
            Assert.True(monitor.DnSpeed > 0, "download speed " + monitor.DnSpeed);

            // The adapter goes away: its counter can no longer be read, and the sample on the
            // timer thread must not end the process.
            typeof(NetworkAdapter).GetField("dlCounter").SetValue(loopback, null);
            // Each 1.1 s wait spans at least one tick, so failing samples run both before and
            // after the totals are captured.
            Thread.Sleep(1100);
            double dnSum = monitor.DnSum, upSum = monitor.UpSum;
            Thread.Sleep(1100);
            // Awaiting the traffic task passes on any exception from the helper.
            await traffic;

            Assert.Equal(0, monitor.DnSpeed);
            Assert.Equal(0, monitor.UpSpeed);
            Assert.Equal(dnSum, monitor.DnSum);
            Assert.Equal(upSum, monitor.UpSum);
            monitor.StopMonitoring();
        }
    }
}
