using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using Privifen.Nucleus.ServiceContract.Operations;
using Privifen.Vanguard.ServiceContract;
using Privifen.Vanguard.VFC3000Updater.Message;
using GalaSoft.MvvmLight.Messaging;

namespace Privifen.Vanguard.VFC3000Updater
{
	internal class VersionRefresher
	{
		private readonly IMessenger _messenger;
		private readonly ChannelProvider _channels;

		public VersionRefresher(IMessenger messenger, ChannelProvider channels)
		{
			if (messenger == null)
			{
				throw new ArgumentNullException("messenger");
			}
			if (channels == null)
			{
				throw new ArgumentNullException("channels");
			}

			_messenger = messenger;
			_channels = channels;
		}

		/// <summary>
		/// Errors are never thrown to the caller; each failure is reported as a red status line for
		/// that sign and written to the trace. A cancel made before the request is sent is reported
		/// the same way.
		/// </summary>
		public void Update(int signId, CancellationToken cancellation)
		{
			try
			{
				UpdateActivityStatus(signId, "Getting version info...", Color.Black);

				INtcipSignStatusService signStatus = _channels.SignStatusChannel;
				cancellation.ThrowIfCancellationRequested();
				// The return value is not used here; a call that returns without throwing counts
				// as a successful refresh.
				signStatus.GetVersion(signId, PriorityLevel.DetailedStatusStreaming);

				UpdateActivityStatus(signId, "Version info refreshed successfully", Color.DarkGreen);
			}
			catch (Exception e)
			{
				string error = e.Message;
				// For connection-failure messages only the text after the last colon is shown,
				// keeping the status line short.
				if (e.Message.StartsWith("A connection could not"))
				{
					error = e.Message.Split(':').Last();
				}
				else if (e.Message.StartsWith("An established connection"))
				{
					error = "Connection aborted by controller.";
				}

				UpdateActivityStatus(signId, "Refresh version info failed - " + error, Color.DarkRed);
				Trace.WriteLine(String.Format("VersionRefresher - {0} - {1}", signId, error));
				Trace.WriteLine(e);
			}
		}

		private void UpdateActivityStatus(int signId, string activityText, Color foreColor)
		{
			var message = new SetDisplayActivityMessage(activityText, foreColor, signId);
			_messenger.Send(message);
		}
	}
}
