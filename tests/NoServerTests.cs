/*
 * Checks that FirmwareUpdater and VersionRefresher, each built with a new ChannelProvider and the
 * default messenger, report a failed call as a SetDisplayActivityMessage. The constructor records
 * every such message, and each test picks the last one for its own display id and checks its text
 * prefix and dark red colour.
 */
namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using GalaSoft.MvvmLight.Messaging;
	using Privifen.Vanguard.VFC3000Updater.Message;
	using Xunit;

	/// <summary>
	/// The workers as MainForm builds them, with no server at the configured address.
	/// </summary>
	public class NoServerTests
	{
		private readonly List<SetDisplayActivityMessage> _messages = new List<SetDisplayActivityMessage>();

		public NoServerTests()
		{
			// Messages from all senders land in one list, so filtering by DisplayId keeps the two
			// tests from reading each other's messages.
			Messenger.Default.Register<SetDisplayActivityMessage>(this, this._messages.Add);
		}

		[Fact]
		public void UploadReportsFailure()
		{
			var file = Path.GetTempFileName();
			new FirmwareUpdater(Messenger.Default, new ChannelProvider()).Update(7, file, false, CancellationToken.None);

			// The assertions follow Update with no waiting, so they rely on the failure message
			// being sent before Update returns.
			var last = this._messages.Last(m => m.DisplayId == 7);
			Assert.StartsWith("File upload failed - ", last.CurrentActivity);
			Assert.Equal(Color.DarkRed, last.ForeColor);
		}

		[Fact]
		public void RefreshReportsFailure()
		{
			new VersionRefresher(Messenger.Default, new ChannelProvider()).Update(8, CancellationToken.None);

			var last = this._messages.Last(m => m.DisplayId == 8);
			Assert.StartsWith("Refresh version info failed - ", last.CurrentActivity);
			Assert.Equal(Color.DarkRed, last.ForeColor);
		}
	}
}
