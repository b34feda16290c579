namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using GalaSoft.MvvmLight.Messaging;
	using Xunit;

	[Collection("Vanguard server")]
	public class UploadTests
	{
		private readonly ServerFixture _server;

		public UploadTests(ServerFixture server)
		{
			this._server = server;
		}

		/// <summary>
		/// One upload for each kind of file, run side by side: what the controller received, the
		/// reset that followed, or none, and the message that ends it.
		/// </summary>
		[Fact]
		public void EachKindOfFileGoesToItsPathWithItsReset()
		{
			// For example, config.xml should arrive as CONFIG.XML followed by
			// ResetDmsApplicationModule, logo.bmp should land under C\Bitmaps in its own case, and
			// notes.txt should keep its name with no reset.
			var cases = new[]
			{
				new { Id = 7, Sign = "Up EXE", File = "VFC3000_2.5.exe", ResetFirst = false, Printed = new[] { "received VFC3000_2.5.exe (3 bytes)", "restart (ResetSignController)" }, Message = "Firmware updated successfully" },
				new { Id = 8, Sign = "Up CONFIG", File = "config.xml", ResetFirst = false, Printed = new[] { "received CONFIG.XML (3 bytes)", "restart (ResetDmsApplicationModule)" }, Message = "CONFIG.XML uploaded successfully" },
				new { Id = 9, Sign = "Up SCRIPT", File = "Script.xml", ResetFirst = false, Printed = new[] { "received SCRIPT.XML (3 bytes)", "restart (ResetSignControllerAndReInitialize)" }, Message = "SCRIPT.XML uploaded successfully" },
				new { Id = 10, Sign = "Up HEX", File = "translationtable.hex", ResetFirst = false, Printed = new[] { "received TRANSLATIONTABLE.HEX (3 bytes)", "restart (ResetSignController)" }, Message = "TRANSLATIONTABLE.HEX uploaded successfully" },
				new { Id = 11, Sign = "Up BMP", File = "logo.bmp", ResetFirst = false, Printed = new[] { @"received C\Bitmaps\logo.bmp (3 bytes)" }, Message = "logo.bmp uploaded successfully" },
				new { Id = 12, Sign = "Up TXT", File = "notes.txt", ResetFirst = false, Printed = new[] { "received notes.txt (3 bytes)" }, Message = "notes.txt uploaded successfully" },
				new { Id = 13, Sign = "Up RESET FIRST", File = "notes.txt", ResetFirst = true, Printed = new[] { "restart (ResetSignController)", "received notes.txt (3 bytes)" }, Message = "notes.txt uploaded successfully" }
			};
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			Ui.WithForm(form =>
			{
				var uploads = cases.Select(x =>
				{
					var file = Path.Combine(folder, x.File);
					// Three characters give the "3 bytes" each expected printed line names.
					File.WriteAllText(file, "abc");
					return Task.Run(() => new FirmwareUpdater(Messenger.Default, new ChannelProvider()).Update(x.Id, file, x.ResetFirst, CancellationToken.None));
				}).ToArray();
				Ui.WaitFor(() => uploads.All(x => x.IsCompleted), 90);

				foreach (var x in cases)
				{
					var row = Ui.Row(form, x.Id);
					// Rows are waited for again after the tasks finish, because the form may show
					// a result later than the task completes; subitem 6 holds the final message.
					Ui.WaitFor(() => row.SubItems[6].Text == x.Message);
					Assert.Equal(Color.DarkGreen, row.SubItems[6].ForeColor);
					// Sequence equality also checks order, so for case 13 the restart must be
					// printed before the received line.
					Assert.Equal(x.Printed.Select(p => x.Sign + ": " + p), this._server.Printed(x.Sign));
				}

				var exeRow = Ui.Row(form, 7);
				// The EXE row's subitem 5 should become the uploaded file name without its
				// extension.
				Ui.WaitFor(() => exeRow.SubItems[5].Text == "VFC3000_2.5");
			});
		}
	}
}
