// Stand-in for the Vanguard client's event feed; not the vendor's library. From the first
// subscription on it polls the event service of the stand-in server about once a second.
namespace Privifen.Vanguard.ClientHelper
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.ServiceModel;
	using System.Threading;
	using Privifen.Vanguard.ServiceContract.Data;

	/// <summary>
	/// Events the Vanguard server publishes to its clients.
	/// </summary>
	public static class NtcipEvents
	{
		private static readonly object _lock = new object();
		private static Thread _poller;
		private static Action<VersionResultNtcip> _versionResultUpdated;
		private static Action<SignSummaryNtcip> _signUpdated;

		public static event Action<VersionResultNtcip> VersionResultUpdated
		{
			add
			{
				lock (_lock)
				{
					_versionResultUpdated += value;
					StartPolling();
				}
			}
			remove
			{
				lock (_lock)
				{
					_versionResultUpdated -= value;
				}
			}
		}

		public static event Action<SignSummaryNtcip> SignUpdated
		{
			add
			{
				lock (_lock)
				{
					_signUpdated += value;
					StartPolling();
				}
			}
			remove
			{
				lock (_lock)
				{
					_signUpdated -= value;
				}
			}
		}

		private static void StartPolling()
		{
			if (_poller == null)
			{
				_poller = new Thread(Poll) { IsBackground = true };
				_poller.Start();
			}
		}

		/// <summary>
		/// Takes what was published after the last ones seen, and keeps on through connection errors.
		/// </summary>
		private static void Poll()
		{
			int versionResultsSeen = 0;
			int signSummariesSeen = 0;
			while (true)
			{
				// Under Mono, aborting a channel disposes its factory, so each poll gets both anew; it
				// aborts the factory, which aborts the channel too.
				var factory = new ChannelFactory<INtcipEventService>("NtcipEventService");
				var channel = factory.CreateChannel();
				try
				{
					foreach (var result in channel.GetVersionResults(versionResultsSeen))
					{
						versionResultsSeen++;
						Raise(_versionResultUpdated, result);
					}

					foreach (var summary in channel.GetSignSummaries(signSummariesSeen))
					{
						signSummariesSeen++;
						Raise(_signUpdated, summary);
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine("NtcipEvents - " + e.Message);
				}
				finally
				{
					factory.Abort();
				}

				Thread.Sleep(1000);
			}
		}

		private static void Raise<T>(Action<T> handler, T value)
		{
			if (handler != null)
			{
				handler(value);
			}
		}
	}

	/// <summary>
	/// The stand-in server's feed of what it published, each list in the order published.
	/// </summary>
	[ServiceContract]
	public interface INtcipEventService
	{
		[OperationContract]
		List<VersionResultNtcip> GetVersionResults(int first);

		[OperationContract]
		List<SignSummaryNtcip> GetSignSummaries(int first);
	}
}
