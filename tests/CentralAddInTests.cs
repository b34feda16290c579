/*
 * Drives the updater's single MEF-composed add-in as Central would, and checks its window's life
 * cycle: Activate shows one MainForm, restores it when minimized, makes a new one after a close,
 * and Dispose closes it.
 */
namespace Privifen.Vanguard.VFC3000Updater.Tests
{
	using System.Linq;
	using System.Threading;
	using System.Windows.Forms;
	using Xunit;

	[Collection("Vanguard server")]
	public class CentralAddInTests
	{
		[Fact]
		public void ActivateShowsRestoresAndReopensTheWindowUntilDisposed()
		{
			// Gives this test thread a Windows Forms context, as a host's UI thread would have.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			var addIn = CentralHost.Program.ComposeAddIns().Single();
			Assert.Equal(16, addIn.SmallImage.Width);

			addIn.Activate();
			var first = Application.OpenForms.OfType<MainForm>().Single();
			Assert.True(first.Visible);
			Assert.Equal("VFC-3000 Updater - v1.0", first.Text);

			first.WindowState = FormWindowState.Minimized;
			addIn.Activate();
			Assert.Equal(FormWindowState.Normal, first.WindowState);
			Assert.Same(first, Application.OpenForms.OfType<MainForm>().Single());

			first.Close();
			addIn.Activate();
			var second = Application.OpenForms.OfType<MainForm>().Single();
			Assert.NotSame(first, second);

			addIn.Dispose();
			Assert.True(second.IsDisposed);
			Assert.Empty(Application.OpenForms.OfType<MainForm>());
			// A second Dispose must not throw.
			addIn.Dispose();
		}
	}
}
