// Example host: does Vanguard Central's part for the updater's add-in and no more. Central itself
// is a host program that can't be had here.
namespace CentralHost
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition.Hosting;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using Privifen.Vanguard.Central.ServiceContract;

	public static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			var addIns = ComposeAddIns();
			var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			foreach (var addIn in addIns)
			{
				var button = new Button { Text = addIn.Title, Image = addIn.SmallImage, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = true };
				button.Click += (sender, e) => addIn.Activate();
				var label = new Label { Text = string.Format("{0} - v{1}", addIn.TabGroup, addIn.GetVersion().FileVersion), AutoSize = true };
				panel.Controls.Add(button);
				panel.Controls.Add(label);
				panel.SetFlowBreak(label, true);
			}

			var form = new Form { Text = "Central host" };
			form.Controls.Add(panel);
			form.FormClosed += (sender, e) => addIns.ForEach(x => x.Dispose());
			Application.Run(form);
		}

		/// <summary>
		/// Composes the ICentralAddIn exports of VFC3000Updater.exe with MEF, as Central does.
		/// </summary>
		public static List<ICentralAddIn> ComposeAddIns()
		{
			var catalog = new AssemblyCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VFC3000Updater.exe"));
			return new CompositionContainer(catalog).GetExportedValues<ICentralAddIn>().ToList();
		}
	}
}
