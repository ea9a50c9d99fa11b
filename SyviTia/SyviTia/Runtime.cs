/*
 * Runs callbacks on a stored UI synchronization context, which must be set before either call:
 * Sync posts and returns at once, and SyncAndWait blocks until the callback has run.
 */
using System.Threading;

namespace SyviTia
{
	public class Runtime
	{
		public static SynchronizationContext UISyncContext { get; set; }

		public static void Sync(SendOrPostCallback action)
		{
			UISyncContext.Post(action, null);
		}

		public static void SyncAndWait(SendOrPostCallback action)
		{
			UISyncContext.Send(action, null);
		}

	}
}
