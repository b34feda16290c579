using System;
using System.ComponentModel.Composition; // NOTE: System.ComponentModel.Composition must be added as a reference; it is needed for MEF
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Privifen.Nucleus.ServiceContract.Data;
using Privifen.Vanguard.Central.ServiceContract;
using Privifen.Vanguard.VFC3000Updater.Properties;

namespace Privifen.Vanguard.VFC3000Updater
{
	/// <summary>
	/// Required for this project to load into Substation, this class is the entry
	/// point from substation to this project. It must be include the
	/// Export attribute as ICentralAddIn and the user roles required.
	/// </summary>
	[Export(typeof(ICentralAddIn))]
    public sealed class VFC3000UpdaterCentralAddIn : ICentralAddIn
    {
		private MainForm _mainForm;

		public VFC3000UpdaterCentralAddIn()
		{
			Disposed = false;
			Title = "VFC-3000 Updater";
			TabGroup = "Privifen";
			SmallImage = Resources.running_process_up_16;
			LargeImage = Resources.running_process_up_32;
		}

		/// <summary>
		/// Called by substation, this method is used for launching the add-in.
		/// </summary>
		public void Activate()
		{
			// A disposed form cannot be shown again, so a closed window is replaced with a fresh
			// instance rather than reused.
			if (_mainForm == null || _mainForm.IsDisposed)
			{
				_mainForm = new MainForm();
                _mainForm.Show();
			}
			else
			{
				// A hidden but live form is shown again as is, keeping its list and progress
				// state.
				if (!_mainForm.Visible)
				{
					_mainForm.Show();
				}
				else
				{
					// Activate alone does not restore a minimized window, so the state is reset to
					// Normal first.
					if (_mainForm.WindowState == FormWindowState.Minimized)
					{
						_mainForm.WindowState = FormWindowState.Normal;
					}

					_mainForm.Activate();
				}
			}
		}

        /// <summary>
        /// Reports the file version of this add-in's own assembly, read from its location on disk.
        /// </summary>
        public FileVersionInfo GetVersion()
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();

            return FileVersionInfo.GetVersionInfo(execAssembly.Location);
        }

		/// <summary>
		/// Title shown as the name of the addin
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Small image used for (most likely) the tool strip
		/// </summary>
		public Image SmallImage { get;private set; }

		/// <summary>
		/// Large image used for (most likely) the explorer window
		/// </summary>
		public Image LargeImage { get;private set; }
        
		/// <summary>
		/// Tab where this addin will be located
		/// </summary>
		public string TabGroup { get; private set; }

		/// <summary>
		/// Role required to see this add-in
		/// </summary>
        public UserRoles UserRoleRequired
        {
            get;
            private set;
        }

		public bool Disposed { get; private set; }
		public void Dispose()
		{
			Dispose(true);
			// Disposed is set inside Dispose(bool), so the finalizer is suppressed only after that
			// call has returned.
			if (Disposed)
				GC.SuppressFinalize(this); // only suppress finalizer if disposing was successful
		}

		private void Dispose(bool dispose)
		{
			// Disposed makes repeated calls do nothing, so the form is closed and disposed at most
			// once.
			if (Disposed == false)
			{ // dispose only once!!!
				if (dispose && _mainForm != null)
				{
					_mainForm.Close();
					_mainForm.Dispose();
				}
				Disposed = true;
			}
		}
	}
}
