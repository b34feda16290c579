/*
 * Uploads one file to a sign and, depending on the file kind, resets the controller and waits
 * until it answers again. Update may reset first. It then classifies the file with ParseFilePath,
 * sends the bytes, picks a final reset with GetResetType and hands it to Restart, which sends the
 * reset and calls WaitForStatusAfterReset to poll the sign. Progress and errors are sent through
 * the messenger as status messages for that sign. Update catches every exception, cancellation
 * included, so failures are reported and traced rather than thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Privifen.Nucleus.ServiceContract.Operations;
using Privifen.Vanguard.ServiceContract;
using Privifen.Vanguard.VFC3000Updater.Message;
using GalaSoft.MvvmLight.Messaging;

namespace Privifen.Vanguard.VFC3000Updater
{
    internal class FirmwareUpdater
    {
        private readonly IMessenger _messenger;
        private readonly ChannelProvider _channels;

        public FirmwareUpdater(IMessenger messenger, ChannelProvider channels)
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
        /// The file is read only after the optional initial reset, so a missing or unreadable file
        /// is reported after that reset has already run.
        /// </summary>
        public void Update(int signId, string filePath, bool restartBeforeUpload, CancellationToken cancellation)
        {
            try
            {
                // The control channel is read once and reused for the upload and both resets, so a
                // channel that faults partway is not replaced by the provider within this call.
                INtcipSignControlService control = _channels.SignControlChannel;

                if (restartBeforeUpload)
                {
                    Restart(signId, ResetTypeNtcip.ResetSignController, "initial", cancellation, control);
                }

                bool isExe;
                bool isConfig;
                bool isScript;
                bool isHex;
                bool isBitmap;
                // At most one flag comes back true; for example "firmware.EXE" sets isExe and is
                // uploaded under that same name.
                string uploadName = ParseFilePath(filePath, out isExe, out isConfig, out isScript, out isHex, out isBitmap);

                UpdateActivityStatus(signId, String.Format("Uploading {0} ...", uploadName), Color.Black);

                byte[] file = File.ReadAllBytes(filePath);

				// Only bitmaps get a folder prefix on the device, so "logo.bmp" is sent as
				// "C\Bitmaps\logo.bmp"; other files are sent by bare name.
				string root = isBitmap ? @"C\Bitmaps\" : string.Empty;
				string destinationFilePath = root + uploadName;
                control.DftpSendFileToDevice(signId, destinationFilePath, file, PriorityLevel.DetailedStatusStreaming);

                // Bitmaps and unrecognized files get null here and are not followed by a final
                // reset.
                ResetTypeNtcip? resetType = GetResetType(isExe, isConfig, isScript, isHex);
                if (resetType != null)
                {
                    Restart(signId, resetType.Value, "final", cancellation, control);
                }

                string text = (isExe ? "Firmware updated successfully" : uploadName + " uploaded successfully");
                UpdateActivityStatus(signId, text, Color.DarkGreen);
            }
            catch (Exception e)
            {
                string error = e.Message;
                // A "could not connect" message is cut down to the text after its last colon; an
                // aborted-connection message is replaced by a fixed short text.
                if (e.Message.StartsWith("A connection could not"))
                {
                    error = e.Message.Split(':').Last();
                }
                else if (e.Message.StartsWith("An established connection"))
                {
                    error = "Connection aborted by controller.";
                }

                UpdateActivityStatus(signId, "File upload failed - " + error, Color.DarkRed);
                Trace.WriteLine(String.Format("UpdateFirmware - {0} - {1}", signId, error));
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// The .exe extension is checked first, then the three fixed names, then .bmp. Those fixed
        /// names are returned upper-cased; any other name is returned unchanged with every flag
        /// false.
        /// </summary>
        private static string ParseFilePath(
            string filePath,
            out bool isExe,
            out bool isConfig,
            out bool isScript,
            out bool isHex,
			out bool isBitmap)
        {
            string fileName = Path.GetFileName(filePath);
            string extension = Path.GetExtension(filePath);

            if (String.Equals(extension, ".exe", StringComparison.OrdinalIgnoreCase))
            {
                isExe = true;
                isConfig = isScript = isHex = isBitmap = false;
            }
            else if (String.Equals(fileName, "CONFIG.XML", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.ToUpper();
                isConfig = true;
                isExe = isScript = isHex = isBitmap = false;
            }
            else if (String.Equals(fileName, "SCRIPT.XML", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.ToUpper();
                isScript = true;
                isExe = isConfig = isHex = isBitmap = false;
            }
            else if (String.Equals(fileName, "TRANSLATIONTABLE.HEX", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.ToUpper();
                isHex = true;
                isExe = isConfig = isScript = isBitmap = false;
			}
			else if (string.Equals(extension, ".bmp", StringComparison.OrdinalIgnoreCase))
			{
				isBitmap = true;
				isExe = isConfig = isScript = isHex = false;
			}
            else
            {
				isExe = isConfig = isScript = isBitmap = isHex = false;
            }

            return fileName;
        }

        /// <summary>
        /// Executables and the hex table share the plain controller reset; a script gets the reset
        /// that also reinitializes.
        /// </summary>
        private static ResetTypeNtcip? GetResetType(bool isExe, bool isConfig, bool isScript, bool isHex)
        {
            if (isExe)
            {
                return ResetTypeNtcip.ResetSignController;
            }
            if (isConfig)
            {
                return ResetTypeNtcip.ResetDmsApplicationModule;
            }
            if (isScript)
            {
                return ResetTypeNtcip.ResetSignControllerAndReInitialize;
            }
            if (isHex)
            {
                return ResetTypeNtcip.ResetSignController;
            }
            return null;
        }

        private void Restart(
            int signId,
            ResetTypeNtcip resetType,
            string description,
            CancellationToken cancellation,
            INtcipSignControlService controlChannel)
        {
            UpdateActivityStatus(signId, String.Format("Uploaded file, performing {0} reset...", description), Color.Black);

            // This reset type is not sent through Reset: its numeric value is written to
            // daktMemoryMgmt over the direct-access channel, and the wait loop later expects that
            // value to read 1.
            if (resetType == ResetTypeNtcip.ResetSignControllerAndReInitialize)
            {
                INtcipDirectAccessService direct = _channels.DirectAccessChannel;
                direct.SetIntegerByName(signId, "daktMemoryMgmt", 0, 0, (int)resetType, PriorityLevel.DetailedStatusStreaming);
            }
            else
            {
                controlChannel.Reset(signId, resetType, PriorityLevel.DetailedStatusStreaming);
            }

            // Cancellation is checked only after the reset has been sent, so cancelling cannot
            // stop a reset that is already under way.
            cancellation.ThrowIfCancellationRequested();

            // The description is filled in now, and the literal "{0}" is left for the elapsed
            // time, e.g. "Uploaded file, waiting after final reset. Elapsed time {0}...".
            WaitForStatusAfterReset(signId, String.Format("Uploaded file, waiting after {0}", description) + " reset. Elapsed time {0}...", cancellation);
        }

        private void UpdateActivityStatus(int signId, string activityText, Color foreColor)
        {
            var message = new SetDisplayActivityMessage(activityText, foreColor, signId);
            _messenger.Send(message);
        }

        /// <summary>
        /// There is no timeout: the loop ends only when the sign passes every check or cancellation
        /// throws. The first wait is 10 seconds and each later wait is 30 seconds.
        /// </summary>
        private void WaitForStatusAfterReset(int signId, string messageFormat, CancellationToken cancellation)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            bool isFirst = true;
            TimeSpan shortSpan = TimeSpan.FromSeconds(10);
            TimeSpan longSpan = TimeSpan.FromSeconds(30);

            do
            {
                // Cancellation is checked only before each sleep, so a cancel may take up to 30
                // seconds plus the time of the calls to take effect.
                cancellation.ThrowIfCancellationRequested();

                Thread.Sleep(isFirst ? shortSpan : longSpan);
                isFirst = false;

                try
                {
                    TimeSpan elapsed = stopwatch.Elapsed;
                    // Under a minute only seconds are shown (42 s gives "42s"); from one minute on
                    // it shows whole minutes and seconds (75 s gives "1m15s").
                    string time = elapsed.TotalMinutes < 1
                                      ? String.Format("{0}s", elapsed.Seconds)
                                      : String.Format(
                                          "{0}m{1}s",
                                          (int)elapsed.TotalMinutes,
                                          elapsed.Seconds);
                    UpdateActivityStatus(signId, String.Format(messageFormat, time), Color.Black);

                    INtcipDirectAccessService direct = _channels.DirectAccessChannel;
                    int sws = direct.GetIntegerByName(signId, "dmsSWReset", 0, 0, PriorityLevel.DetailedStatusStreaming);
                    int mgmt = direct.GetIntegerByName(signId, "daktMemoryMgmt", 0, 0, PriorityLevel.DetailedStatusStreaming);
                    // The reset counts as done only when dmsSWReset reads 0 and daktMemoryMgmt
                    // reads 1. Because the loop condition is always true, continue simply polls
                    // again.
                    if (sws != 0 || mgmt != 1)
                    {
                        Trace.WriteLine(String.Format("WaitForStatusAfterReset - {0} - dmsSWReset = {1}, daktMemoryMgmt = {2}", signId, sws, mgmt));
                        continue;
                    }

                    INtcipSignStatusService status = _channels.SignStatusChannel;
                    // The version result is discarded; the call succeeding is the final sign that
                    // the controller answers. If any call in this block throws, the error is
                    // traced and the loop retries.
                    status.GetVersion(signId, PriorityLevel.DetailedStatusStreaming);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(String.Format("WaitForStatusAfterReset - {0} - {1}", signId, e.Message));
                    continue;
                }

                // Reached only after both register checks pass and the version call succeeds.
                break;
            }
            while (true);
        }
    }
}
