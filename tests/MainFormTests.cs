namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System;
	using System.Collections.Concurrent;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using GalaSoft.MvvmLight.Messaging;
	using Privifen.Nucleus.ServiceContract.Operations;
	using Xunit;

	[Collection("Vanguard server")]
	public class MainFormTests
	{
		private readonly ServerFixture _server;

		public MainFormTests(ServerFixture server)
		{
			this._server = server;
		}

		[Fact]
		public void LoadListsSignsByNameAndFilterTogglesOtherProfiles()
		{
			// Calls the server directly, so sign 1 has a cached version result before the form
			// opens; that row's model and version cells are checked below.
			this._server.Service.GetVersion(1, PriorityLevel.DetailedStatusStreaming);
			Ui.WithForm(form =>
			{
				var list = Ui.List(form);
				var names = list.Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text).ToList();
				// Column 1 holds the name, and the rows must already be in the order OrderBy gives
				// with the default comparer.
				Assert.Equal(names.OrderBy(x => x), names);
				Assert.All(list.Items.Cast<ListViewItem>(), x => Assert.Equal("VFC 3000", x.SubItems[2].Text));
				var bravo = Ui.Row(form, 1);
				Assert.Equal(new[] { "12", "Bravo", "VFC 3000" }, bravo.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(x => x.Text));
				Assert.NotEqual(string.Empty, bravo.SubItems[3].Text);
				Assert.Equal("VFC-3000", bravo.SubItems[4].Text);
				Assert.Equal("1.0", bravo.SubItems[5].Text);

				// The filter link toggles: the first click lists every sign the server has,
				// including one with no profile (empty cell), and the second hides other profiles
				// again.
				ClickFilter(form);
				Assert.Equal(this._server.Service.GetAllSigns().Count, list.Items.Count);
				Assert.Equal(string.Empty, Ui.Row(form, 6).SubItems[2].Text);

				ClickFilter(form);
				Assert.All(list.Items.Cast<ListViewItem>(), x => Assert.Equal("VFC 3000", x.SubItems[2].Text));
			});
		}

		[Fact]
		public void RefreshFillsVersionColumnsThroughEvent()
		{
			Ui.WithForm(form =>
			{
				var row = Ui.Row(form, 2);
				// The version cell starts empty, so the 1.1 awaited below must come from this
				// refresh.
				Assert.Equal(string.Empty, row.SubItems[5].Text);
				Ui.Select(form, 2);
				((Button)form.Controls["refreshButton"]).PerformClick();

				// The status cell changes first, and the version cells only when the event feed,
				// polled about once a second, delivers the published result; hence the separate
				// waits.
				Ui.WaitFor(() => row.SubItems[6].Text == "Version info refreshed successfully");
				Assert.Equal(Color.DarkGreen, row.SubItems[6].ForeColor);
				Ui.WaitFor(() => row.SubItems[5].Text == "1.1");
				Assert.Equal("VFC-3000", row.SubItems[4].Text);
				Assert.NotEqual(string.Empty, row.SubItems[3].Text);
			});
		}

		[Fact]
		public void ControllerThatDoesNotAnswerShowsTextAfterLastColon()
		{
			Ui.WithForm(form =>
			{
				var row = Ui.Row(form, 5);
				Ui.Select(form, 5);
				((Button)form.Controls["refreshButton"]).PerformClick();
				// The server throws "A connection could not be established: Echo does not answer",
				// and the text after its last colon keeps its leading space, which gives the two
				// spaces after the dash.
				Ui.WaitFor(() => row.SubItems[6].Text == "Refresh version info failed -  Echo does not answer");
				Assert.Equal(Color.DarkRed, row.SubItems[6].ForeColor);

				// The file's contents do not matter: sign 5 has no model, so its controller throws
				// on every call that goes through the server's answer check.
				var file = Path.GetTempFileName();
				new FirmwareUpdater(Messenger.Default, new ChannelProvider()).Update(5, file, false, CancellationToken.None);
				Ui.WaitFor(() => row.SubItems[6].Text == "File upload failed -  Echo does not answer");
				Assert.Equal(Color.DarkRed, row.SubItems[6].ForeColor);
			});
		}

		[Fact]
		public void SignEditReachesItsRow()
		{
			Ui.WithForm(form =>
			{
				// Opened first, so row 4 is listed whatever profile sign 4 had before the edit.
				ClickFilter(form);
				this._server.Service.Edit("4|1|Charlie West|VFC 3000|true|DDMS|2.0");

				var row = Ui.Row(form, 4);
				Ui.WaitFor(() => row.SubItems[1].Text == "Charlie West");
				Assert.Equal("VFC 3000", row.SubItems[2].Text);
			});
		}

		[Fact]
		public void CancelDuringWaitAfterResetFailsUpload()
		{
			// Fifteen-second restarts keep the controller down long enough for the cancel below;
			// the finally puts back three seconds for the tests that follow.
			this._server.Service.RestartTime = TimeSpan.FromSeconds(15);
			try
			{
				Ui.WithForm(form =>
				{
					var row = Ui.Row(form, 14);
					Ui.Select(form, 14);
					// As the upload button does once a file is chosen.
					var cancellation = new CancellationTokenSource();
					// Registers the token under sign 14 in the form's private map, so the list's
					// first context menu item, clicked below, can cancel this upload.
					var activeThreads = (ConcurrentDictionary<int, CancellationTokenSource>)typeof(MainForm)
						.GetField("_activeThreads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
					activeThreads[14] = cancellation;
					var file = Path.Combine(Path.GetTempPath(), "VFC3000_9.9.exe");
					File.WriteAllText(file, "abc");
					var upload = Task.Run(() => new FirmwareUpdater(Messenger.Default, new ChannelProvider()).Update(14, file, false, cancellation.Token));

					// Waits until the server has logged the reset, so the cancel lands while the
					// upload waits for the controller to answer again.
					Ui.WaitFor(() => this._server.Printed("Cancel Me").Contains("Cancel Me: restart (ResetSignController)"));
					Ui.List(form).ContextMenuStrip.Items[0].PerformClick();

					Ui.WaitFor(() => row.SubItems[6].Text.StartsWith("File upload failed - "));
					Assert.Equal(Color.DarkRed, row.SubItems[6].ForeColor);
				});
			}
			finally
			{
				this._server.Service.RestartTime = TimeSpan.FromSeconds(3);
			}
		}

		[Fact]
		public void ColumnClickSortsByNumberAndFilterKeepsTheOrder()
		{
			Ui.WithForm(form =>
			{
				var list = Ui.List(form);
				Func<int[]> numbers = () => list.Items.Cast<ListViewItem>().Select(x => int.Parse(x.SubItems[0].Text)).ToArray();
				// OnColumnClick is protected, so it is invoked by reflection, as a header click
				// would raise it.
				var onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);

				// The sorter starts on "#", so its first click there counts as a second one.
				onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
				Assert.Equal(numbers().OrderByDescending(x => x), numbers());

				onColumnClick.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
				Assert.Equal(numbers().OrderBy(x => x), numbers());

				// Showing every sign must keep the ascending order set by the last click.
				ClickFilter(form);
				Assert.Equal(this._server.Service.GetAllSigns().Count, numbers().Length);
				Assert.Equal(numbers().OrderBy(x => x), numbers());
			});
		}

		private static void ClickFilter(MainForm form)
		{
			var link = (LinkLabel)form.Controls["filterLinkLabel"];
			// OnLinkClicked is protected, so it is invoked by reflection with the label's first
			// link, as a click would.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
		}
	}
}
