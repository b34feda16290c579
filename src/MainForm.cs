/*
 * Main window that lists signs (controllers) and runs per-sign firmware version refreshes and
 * firmware uploads on pool threads. Rows are built once from the sign management service and kept
 * in a master list, and a filter decides which of them the list view shows. Background work runs
 * through the shared messenger and channel provider, and rows are updated on the UI thread from
 * messenger messages and static NtcipEvents notifications. A concurrent dictionary keyed by sign
 * id allows one task per sign and holds the token source used to cancel it.
 */
namespace Privifen.Vanguard.VFC3000Updater
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Privifen.Nucleus.ClientHelper;
    using Privifen.Nucleus.ServiceContract.Data;
    using Privifen.Vanguard.ClientHelper;
    using Privifen.Vanguard.ServiceContract;
    using Privifen.Vanguard.ServiceContract.Data;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using Privifen.Vanguard.VFC3000Updater.Message;

    public partial class MainForm : Form
    {
        /// <summary>
        /// One channel provider shared by the updater, the refresher and the form's own service
        /// calls; shut down when the form closes.
        /// </summary>
        private readonly ChannelProvider _channelProvider;
        /// <summary>
        /// Both workers get this same messenger, and the form listens on it for activity messages.
        /// </summary>
        private readonly IMessenger _messenger = Messenger.Default;
        private readonly FirmwareUpdater _firmwareUpdater;
        private readonly VersionRefresher _versionRefresher;
        /// <summary>
        /// Sign id to the cancellation source of the task running for that sign. The UI thread adds
        /// an entry before queuing work, and the worker removes it when its Update call returns, so
        /// an entry marks a busy sign.
        /// </summary>
        private readonly ConcurrentDictionary<int, CancellationTokenSource> _activeThreads = new ConcurrentDictionary<int, CancellationTokenSource>();
        /// <summary>
        /// Every row loaded, including rows the filter hides; lookups by sign id search this list,
        /// so hidden rows stay current too.
        /// </summary>
        private List<ListViewItem> _allListViewItems = new List<ListViewItem>();
        /// <summary>
        /// Sorts the list by a clicked column; the types follow the designer's column order.
        /// </summary>
        private readonly ListViewItemSorter _listViewItemSorter = new ListViewItemSorter(typeof(int), typeof(string), typeof(string), typeof(DateTime), typeof(string), typeof(string), typeof(string));

        public MainForm()
        {
            InitializeComponent();
            // Double-buffered user painting to limit flicker when rows are redrawn during updates.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            // Appends major.minor of the product version to the designer title, e.g. product
            // version 3.2 gives "VFC-3000 Updater - v3.2".
            var asm = Assembly.GetExecutingAssembly();
            var ver = FileVersionInfo.GetVersionInfo(asm.Location);
            this.Text = string.Format("{0} - v{1}.{2}", this.Text, ver.ProductMajorPart, ver.ProductMinorPart);
            // Must run on the UI thread before any CheckBeginInvokeOnUI call, because it captures
            // the dispatcher those calls post to.
            DispatcherHelper.Initialize();
            this._messenger.Register<SetDisplayActivityMessage>(this, this.OnDisplayActivityMessage);
            this._channelProvider = new ChannelProvider();
            this._firmwareUpdater = new FirmwareUpdater(this._messenger, this._channelProvider);
            this._versionRefresher = new VersionRefresher(this._messenger, this._channelProvider);
        }

        /// <summary>
        /// Loading, filtering and event subscription happen here, after the controls exist, so
        /// handlers never see an empty row list.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Forms wider than the primary screen's working area are maximized rather than left
            // partly off screen.
            if (this.Width > Screen.PrimaryScreen.WorkingArea.Width)
            {
                this.WindowState = FormWindowState.Maximized;
            }

            // Rows must exist before ApplyFilter, which copies them from the master list into the
            // view.
            LoadAllSignItems();
            ApplyFilter(initialize: true);

            // Static events keep a reference to this form until FormClosed removes the handlers.
            NtcipEvents.VersionResultUpdated += NtcipEvents_VersionResultUpdated;
            NtcipEvents.SignUpdated += NtcipEvents_SignUpdated;
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this._messenger.Unregister<SetDisplayActivityMessage>(this);
            NtcipEvents.VersionResultUpdated -= NtcipEvents_VersionResultUpdated;
            NtcipEvents.SignUpdated -= NtcipEvents_SignUpdated;
            // The workers use this provider, so pool threads still running after close lose their
            // channels.
            if (this._channelProvider != null)
            {
                this._channelProvider.Shutdown();
            }
        }

        /// <summary>
        /// Refreshes name, profile and Tag for a changed sign; raised off the UI thread, so it is
        /// posted to it. The filter is not re-run, so a profile change shows only after the next
        /// filter toggle.
        /// </summary>
        private void NtcipEvents_SignUpdated(SignSummaryNtcip summary)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var currentLvItem = this.GetItemForSign(summary.Sign.Id);
                if (currentLvItem != null)
                {
                    currentLvItem.SubItems[nameColumnHeader.Index].Text = summary.Sign.Name;
                    currentLvItem.SubItems[profileColumnHeader.Index].Text = summary.ProfileInfo != null ? summary.ProfileInfo.Name : string.Empty;
                    currentLvItem.Tag = summary.Sign;
                }
            });
        }

        /// <summary>
        /// Ntcip events the version result updated.
        /// </summary>
        private void NtcipEvents_VersionResultUpdated(VersionResultNtcip versionResult)
        {
            // Re-reads the cached version from the service rather than using versionResult's
            // contents; only the device id is taken from it.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var currentLvItem = this.GetItemForSign(versionResult.DeviceId);

                if (currentLvItem != null)
                {
                    this.UpdateListViewItemFirmwareVersion(currentLvItem, versionResult.DeviceId);
                }
            });
        }

        /// <summary>
        /// Sets the Current Activity cell's text and color; this works only because rows are built
        /// with UseItemStyleForSubItems off.
        /// </summary>
        private void OnDisplayActivityMessage(SetDisplayActivityMessage msg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var currentLvItem = this.GetItemForSign(msg.DisplayId);
                if (currentLvItem != null)
                {
                    currentLvItem.SubItems[taskColumnHeader.Index].ForeColor = msg.ForeColor;
                    currentLvItem.SubItems[taskColumnHeader.Index].Text = msg.CurrentActivity;
                }
            });
        }

        /// <summary>
        /// Returns the first row in the master list whose Tag sign has the given id, or null. Every
        /// Tag must be a SignNtcip, or the cast throws.
        /// </summary>
        private ListViewItem GetItemForSign(int signId)
        {
            return this._allListViewItems.FirstOrDefault(x => ((SignNtcip)x.Tag).Id == signId);
        }

        /// <summary>
        /// Loads all signs.
        /// </summary>
        private void LoadAllSignItems()
        {
            // On any service failure the user sees a message box, and rows added before the
            // failure stay in the list.
            try
            {
                var service = this._channelProvider.SignManagementChannel;
                // Rows are created in name order, which is the initial display order until a
                // column is sorted.
                var signs = service.GetAllSigns().OrderBy(x => x.Name);
                var profiles = service.GetAllProfileInfos();

                foreach (var sign in signs)
                {
                    // A sign whose profile id matches no profile gets an empty profile cell, which
                    // the VFC 3000 filter then excludes.
                    var profile = profiles.FirstOrDefault(x => x.Id == sign.NtcipProfileId);
                    var profileLabel = profile != null ? profile.Name : string.Empty;

                    string model, version, lastRetrieved;
                    this.GetCachedFirmwareVersion(sign.Id, out model, out version, out lastRetrieved);

                    // Cell order must match the designer's column order: number, name, profile,
                    // last retrieved, model, version, activity.
                    var lvItem = new ListViewItem(new string[] 
                    { 
                        sign.Number.ToString(), 
                        sign.Name, 
                        profileLabel,
                        lastRetrieved,
                        model,
                        version,
                        string.Empty
                    })
                    {
                        // The sign object in Tag is what selection, lookups and the cancel menu
                        // read the id from.
                        Tag = sign,
                        UseItemStyleForSubItems = false
                    };

                    this._allListViewItems.Add(lvItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error loading displays list", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Auto sizes the column.
        /// </summary>
        private void AutoSizeColumns(bool hideProfileColumn)
        {
            // An empty view sizes columns to their headers, since sizing to content with no rows
            // would give no useful width.
            var autoSizeStyle = displaysListView.Items.Count == 0 ? ColumnHeaderAutoResizeStyle.HeaderSize : ColumnHeaderAutoResizeStyle.ColumnContent;

            foreach (ColumnHeader columnHeader in displaysListView.Columns)
            {
                // Width 0 hides the profile column while only VFC 3000 rows are shown, since every
                // shown row has that profile.
                if (columnHeader == this.profileColumnHeader && hideProfileColumn)
                {
                    columnHeader.Width = 0;
                }
                else
                {
                    columnHeader.AutoResize(autoSizeStyle);
                }
            }

            taskColumnHeader.Width = -2; // ensures last column will use all available space
        }

        /// <summary>
        /// Enables or disables the controls based on the display selection.
        /// </summary>
        private void EnableDisableControls()
        {
            // Refresh and upload need exactly one selected row; with MultiSelect off this means a
            // row is selected.
            var enableButtons = this.displaysListView.SelectedItems.Count == 1;
            this.refreshButton.Enabled = this.uploadButton.Enabled = this.resetBeforeUploadCheckBox.Enabled = enableButtons;
        }

        private void displaysListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableDisableControls();
        }

        /// <summary>
        /// Each click re-sorts by that column using the type the sorter has listed for that column
        /// index.
        /// </summary>
        private void displaysListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this._listViewItemSorter.ColumnToSortBy = e.Column;
            this.displaysListView.ListViewItemSorter = this._listViewItemSorter;
            this.displaysListView.Sort();
        }

        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu only opens for a selected sign that has an entry in the active task
            // dictionary, that is, a task that can be cancelled.
            var display = this.GetSelectedDisplay();
            if (display == null)
            {
                MessageBox.Show("Please select a display first.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            CancellationTokenSource cancellationSource;
            if (!this._activeThreads.TryGetValue(display.Id, out cancellationSource))
            {
                e.Cancel = true;
            }
        }

        private void cancelTaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var display = this.GetSelectedDisplay();
            if (display == null)
            {
                MessageBox.Show("Please select a display you wish to cancel active task for.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            CancellationTokenSource cancellationSource;
            // The task may have finished and removed its entry between the menu opening and this
            // click.
            if (!this._activeThreads.TryGetValue(display.Id, out cancellationSource))
            {
                MessageBox.Show("Could not obtain cancellation toke source.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Signals the token given to the worker's Update call; the entry is removed by the
            // worker, not here, once Update returns.
            cancellationSource.Cancel();           
        }

        /// <summary>
        /// Gets the cached VFC-3000 firmware version.
        /// </summary>
        /// <param name="signId">The sign id.</param>
        /// <param name="firmwareModel">The firmware model.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <param name="lastUpdate">The time the version was last retrieved.</param>
        private void GetCachedFirmwareVersion(int signId, out string firmwareModel, out string firmwareVersion, out string lastUpdate)
        {
            // All three outputs start empty, so a missing result, an empty result list or a
            // service error leaves blank cells.
            firmwareModel = firmwareVersion = lastUpdate = string.Empty;
            var cachedService = this._channelProvider.SignCachedStatusChannel;
            try
            {
                var result = cachedService.GetVersion(signId);
                // Only the first result's model and version are shown, and LastUpdate is shown
                // with the default ToString format.
                if (result != null && result.Results.Count > 0)
                {
                    lastUpdate = result.LastUpdate.ToString();
                    firmwareModel = result.Results[0].Model;
                    firmwareVersion = result.Results[0].Version;
                }
            }
            catch (Exception ex)
            {
                // Errors are only traced, so a failing cache lookup never blocks loading rows.
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Gets the selected display.
        /// </summary>
        private SignNtcip GetSelectedDisplay()
        {
            if (this.displaysListView.SelectedItems.Count == 0)
            {
                return null;
            }

            // Returns null rather than throwing if the Tag is not a SignNtcip.
            return this.displaysListView.SelectedItems[0].Tag as SignNtcip;
        }

        /// <summary>
        /// Writes the cached last-retrieved time, model and version into the given row's cells; the
        /// caller must be on the UI thread.
        /// </summary>
        private void UpdateListViewItemFirmwareVersion(ListViewItem item, int displayId)
        {
            string firmwareModel, firmwareVersion, lastUpdate;
            this.GetCachedFirmwareVersion(displayId, out firmwareModel, out firmwareVersion, out lastUpdate);
            item.SubItems[updateColumnHeader.Index].Text = lastUpdate;
            item.SubItems[firmwareColumnHeader.Index].Text = firmwareModel;
            item.SubItems[versionColumnHeader.Index].Text = firmwareVersion;
        }

        #region Button Click Events

        /// <summary>
        /// Refresh Event.
        /// </summary>
        private void refresh_Click(object sender, EventArgs e)
        {
            // Refreshing is refused with a message when no sign is selected, when the sign is
            // marked offline, or when it already has a task.
            var sign = this.GetSelectedDisplay();
            if (sign == null)
            {
                MessageBox.Show("Please select a display you wish to refresh version info for.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!sign.IsOnline)
            {
                MessageBox.Show("Selected display is set to offline in software. To continue, first set to online in Central's main view.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var cancellationSource = new CancellationTokenSource();
            // A sign id present in the dictionary means a refresh or upload is still running or
            // waiting for that sign.
            if (this._activeThreads.ContainsKey(sign.Id))
            {
                string message = string.Format("There is already an active task for this sign.{0}{0})NOTE: Waiting tasks can be canceled by right clicking and active tasks can be canceled via Central's Task Progress window.", Environment.NewLine);
                MessageBox.Show(message, "VFC-3000 Updater", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // TryAdd also fails if the key appeared after the ContainsKey check, so two tasks are
            // never registered for one sign.
            if (!this._activeThreads.TryAdd(sign.Id, cancellationSource))
            {
                MessageBox.Show("Unable to add canellation source to dictionary.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Update blocks its pool thread; the sign and token source are captured here so the
            // worker uses the values from this click.
            ThreadPool.QueueUserWorkItem(x =>
            {
                this._versionRefresher.Update(sign.Id, cancellationSource.Token);
                CancellationTokenSource removeCancellationSource;
                this._activeThreads.TryRemove(sign.Id, out removeCancellationSource);
            });
        }

        /// <summary>
        /// Handles the Click event of the uploadButton control.
        /// </summary>
        private void uploadButton_Click(object sender, EventArgs e)
        {
            // Uploading requires the current user to be an administrator, checked before any
            // selection or state test.
            if (!UserManagement.CurrentUser.IsUserInRole(UserRoles.Administrators))
            {
                MessageBox.Show("This command requires administrator access.", "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var sign = this.GetSelectedDisplay();
            if (sign == null)
            {
                MessageBox.Show("Please select a display you wish to update the firmware on.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!sign.IsOnline)
            {
                MessageBox.Show("Selected display is set to offline in software. To continue, first set to online in Central's main view.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var cancellationSource = new CancellationTokenSource();
            if (this._activeThreads.ContainsKey(sign.Id))
            {
                MessageBox.Show("There is already an active task for this sign." + Environment.NewLine + "NOTE: Waiting tasks can be canceled by right clicking and active tasks can be canceled via Central's Task Progress window.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Read on the UI thread now, because the worker thread must not touch controls.
            var restartBeforeUpload = this.resetBeforeUploadCheckBox.Checked;

            var ofd = new OpenFileDialog { Multiselect = false, Filter = "All Files|*.*" };
            var dialogResult = ofd.ShowDialog();
            // Only the chosen file name is read after this, and a disposed dialog still holds it.
            ofd.Dispose();
            if (dialogResult == DialogResult.OK)
            {
                // The sign is registered only after a file is chosen, so cancelling the dialog
                // leaves no entry behind.
                if (!this._activeThreads.TryAdd(sign.Id, cancellationSource))
                {
                    MessageBox.Show("Unable to add canellation source to dictionary.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Runs the upload for the chosen file, with the reset flag and token, then frees
                // the sign for new tasks.
                ThreadPool.QueueUserWorkItem(x =>
                {
                    this._firmwareUpdater.Update(sign.Id, ofd.FileName, restartBeforeUpload, cancellationSource.Token);
                    CancellationTokenSource removeCancellationSource;
                    this._activeThreads.TryRemove(sign.Id, out removeCancellationSource);
                });
            }
        }

        private void filterLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ApplyFilter();
        }
        
        #endregion

        /// <summary>
        /// The link text names the view you switch to by clicking, so it is the opposite of what is
        /// shown: "Show all controllers" means only VFC 3000 rows are visible.
        /// </summary>
        private void ApplyFilter(bool initialize = false)
        {
            const string showAllLabel = "Show all controllers";
            const string showOnlyProfileLabel = "Show only controllers with \"VFC 3000\" profile";

            if (initialize)
            {
                this.filterLinkLabel.Text = showAllLabel;
            }
            else
            {
                // Each click flips the label; e.g. from "Show all controllers" it becomes the
                // profile-only label, and all rows are shown.
                this.filterLinkLabel.Text = this.filterLinkLabel.Text == showAllLabel ? showOnlyProfileLabel : showAllLabel;
            }
            
            // With initialize true the label is the show-all text, so the first view shows only
            // rows whose profile cell contains "VFC 3000".
            bool onlyProfileShown = this.filterLinkLabel.Text == showAllLabel;
            var visibleItems = onlyProfileShown
                ? this._allListViewItems.Where(x => x.SubItems[this.profileColumnHeader.Index].Text.Contains("VFC 3000"))
                : this._allListViewItems;
            
            // Rows are swapped inside BeginUpdate/EndUpdate so the view redraws once, not once per
            // row.
            this.displaysListView.BeginUpdate();
            this.displaysListView.Items.Clear();
            this.displaysListView.Items.AddRange(visibleItems.ToArray());
            
            this.AutoSizeColumns(hideProfileColumn: onlyProfileShown);
            
            this.displaysListView.EndUpdate();
            // Clearing the items drops the selection, so the buttons are re-checked after each
            // filter change.
            this.EnableDisableControls();
        }
    }
}
