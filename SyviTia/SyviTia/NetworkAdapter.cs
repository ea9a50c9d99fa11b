using System.Diagnostics;
using System.Linq;

namespace SyviTia
{
	/// <summary>
	/// One network adapter of this machine, as the "Network Interface" performance counters see
	/// it, with its byte counters for received and sent data.
	/// </summary>
	public class NetworkAdapter
	{
		/// <summary>
		/// The counter instance name.
		/// </summary>
		public readonly string name;
		public readonly PerformanceCounter dlCounter;
		public readonly PerformanceCounter ulCounter;

		/// <summary>
		/// The name shown in the adapter list and given to the adapter's log file.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public NetworkAdapter(string name)
		{
			this.name = name;
			dlCounter = new PerformanceCounter("Network Interface", "Bytes Received/sec", name);
			ulCounter = new PerformanceCounter("Network Interface", "Bytes Sent/sec", name);
		}

		/// <summary>
		/// Every adapter the "Network Interface" category lists, in name order.
		/// </summary>
		public static NetworkAdapter[] GetAdapters()
		{
			return new PerformanceCounterCategory("Network Interface").GetInstanceNames()
				.OrderBy(p => p).Select(p => new NetworkAdapter(p)).ToArray();
		}
	}
}
