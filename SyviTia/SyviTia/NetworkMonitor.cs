using System.Diagnostics;
using System.Threading;

namespace SyviTia
{
	/// <summary>
	/// Samples one adapter's byte counters once a second into download and upload speed in KB/s,
	/// and adds what was transferred to the running totals in KB.
	/// </summary>
	public class NetworkMonitor
	{
		private readonly object sync = new object();
		private NetworkAdapter adapter;
		private Timer timer;
		private readonly Stopwatch watch = new Stopwatch();
		private long lastDn;
		private long lastUp;

		public double DnSpeed { get; private set; }
		public double UpSpeed { get; private set; }
		public double DnSum { get; set; }
		public double UpSum { get; set; }

		public void StartMonitoring(NetworkAdapter adapter)
		{
			lock (sync)
			{
				this.adapter = adapter;
				lastDn = adapter.dlCounter.RawValue;
				lastUp = adapter.ulCounter.RawValue;
				watch.Restart();
				timer = new Timer(sample, null, 1000, 1000);
			}
		}

		/// <summary>
		/// No sample is taken after this returns; the speeds drop to 0 and the totals stay.
		/// </summary>
		public void StopMonitoring()
		{
			lock (sync)
			{
				if (timer != null)
					timer.Dispose();
				timer = null;
				adapter = null;
				DnSpeed = 0;
				UpSpeed = 0;
			}
		}

		private void sample(object state)
		{
			lock (sync)
			{
				if (adapter == null)
					return;
				long dn, up;
				try
				{
					dn = adapter.dlCounter.RawValue;
					up = adapter.ulCounter.RawValue;
				}
				catch
				{
					// The adapter has gone away (disabled, unplugged, VPN ended): no speed, the
					// totals stay.
					DnSpeed = 0;
					UpSpeed = 0;
					return;
				}
				double seconds = watch.Elapsed.TotalSeconds;
				watch.Restart();
				double dnKb = (dn - lastDn) / 1000d;
				double upKb = (up - lastUp) / 1000d;
				lastDn = dn;
				lastUp = up;
				DnSpeed = seconds > 0 ? dnKb / seconds : 0;
				UpSpeed = seconds > 0 ? upKb / seconds : 0;
				DnSum += dnKb;
				UpSum += upKb;
			}
		}
	}
}
