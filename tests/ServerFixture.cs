namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System;
	using System.IO;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using System.Windows.Forms;
	using Privifen.Vanguard.ServiceContract.Data;
	using VanguardServer;
	using Xunit;

	/// <summary>
	/// The stand-in Vanguard server, started on a sign file written here, its printed lines kept.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		private readonly ServiceHost _host;
		private readonly StringWriter _output = new StringWriter();

		public ServerFixture()
		{
			Console.SetOut(TextWriter.Synchronized(this._output));
			var signFile = Path.GetTempFileName();
			File.WriteAllLines(signFile, new[]
			{
				"1|12|Bravo|VFC 3000|true|VFC-3000|1.0",
				"2|3|Alpha|VFC 3000|true|VFC-3000|1.1",
				"3|7|Delta|VFC 3000|false|VFC-3000|1.0",
				"4|1|Charlie|Other|true|DDMS|2.0",
				"5|5|Echo|VFC 3000|true||",
				"6|30|Golf||true|DDMS|2.0",
				"7|20|Up EXE|VFC 3000|true|VFC-3000|1.0",
				"8|21|Up CONFIG|VFC 3000|true|VFC-3000|1.0",
				"9|22|Up SCRIPT|VFC 3000|true|VFC-3000|1.0",
				"10|23|Up HEX|VFC 3000|true|VFC-3000|1.0",
				"11|24|Up BMP|VFC 3000|true|VFC-3000|1.0",
				"12|25|Up TXT|VFC 3000|true|VFC-3000|1.0",
				"13|26|Up RESET FIRST|VFC 3000|true|VFC-3000|1.0",
				"14|27|Cancel Me|VFC 3000|true|VFC-3000|1.0"
			});
			this.Service = new VanguardService(signFile, TimeSpan.FromSeconds(3));
			this._host = this.Service.Open();
		}

		public VanguardService Service { get; private set; }

		/// <summary>
		/// The lines the server printed for one sign.
		/// </summary>
		public string[] Printed(string signName)
		{
			return this._output.ToString().Split('\n').Select(x => x.TrimEnd('\r')).Where(x => x.StartsWith(signName + ": ")).ToArray();
		}

		public void Dispose()
		{
			this._host.Close();
		}
	}

	[CollectionDefinition("Vanguard server")]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}

	/// <summary>
	/// Drives MainForm on the test thread, which pumps its messages while it waits.
	/// </summary>
	internal static class Ui
	{
		/// <summary>
		/// Runs the test on a shown MainForm, closed afterwards as the user closes it.
		/// </summary>
		public static void WithForm(Action<MainForm> test)
		{
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			var form = new MainForm();
			form.Show();
			try
			{
				test(form);
			}
			finally
			{
				form.Close();
			}
		}

		public static ListView List(MainForm form)
		{
			return (ListView)form.Controls["displaysListView"];
		}

		public static ListViewItem Row(MainForm form, int signId)
		{
			return List(form).Items.Cast<ListViewItem>().Single(x => ((SignNtcip)x.Tag).Id == signId);
		}

		public static void Select(MainForm form, int signId)
		{
			Row(form, signId).Selected = true;
			Application.DoEvents();
		}

		public static void WaitFor(Func<bool> condition, int seconds = 30)
		{
			var deadline = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < deadline, "Timed out waiting");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}
	}
}
