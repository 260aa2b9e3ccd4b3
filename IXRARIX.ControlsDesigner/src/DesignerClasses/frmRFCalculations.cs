/*
 * Runs the RF loss calculations from a dialog and shows their progress, completion or cancellation
 * in its controls. The form subscribes to the manager's SetProgress and CalculationsFinished
 * events when it is built and unsubscribes in Dispose. When the form is shown, or when the start
 * button is pressed again after a cancel, it gives the manager a new cancellation source and runs
 * either the per-radio or the device-to-device calculation on a worker task. The device-to-device
 * path then asks for a file and writes the results as CSV. One button switches between cancel and
 * restart by swapping its Click handler.
 */
using System;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using IXRARIX.Common;
using System.Text;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public class frmRFCalculations : DevComponents.DotNetBar.Metro.MetroForm
    {
        private RFManager rfMgr;
        /// <summary>
        /// Chooses the run mode: false runs CalculateAllRFLosses, and true runs the
        /// device-to-device calculation followed by the CSV export.
        /// </summary>
        private bool allDevices;

        private System.ComponentModel.IContainer components = null;
        private ButtonX btnStartCancel;
        private ButtonX btnClose;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private LabelX legalText;
        private LabelX infoText;
        private LabelX progressLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxAutoClose;
        private LabelX timerLabel;

        public frmRFCalculations(RFManager rfManager, bool allDevices = false)
        {
            InitializeComponent();
            rfMgr = rfManager;
            // These handlers let a run on a worker thread, or one already under way, drive this
            // form; Dispose removes them.
            rfMgr.SetProgress += SetProgressEvent;
            rfMgr.CalculationsFinished += CalcsFinished;

            progressBarX1.Visible = true;
            progressBarX1.Maximum = 100;
            progressBarX1.Minimum = 0;
            progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Standard;
            legalText.WordWrap = true;
               legalText.Text = "   The nLight AIR Signal Strength Emulator is provided to simulate the connectivity of a given" +
                   " device in a space. All applications are a function of the construction and materials within a given application," +
                   " and as such, this simulator does not guarantee connectivity in the application. Please" +
                   " refer to our nLight AIR design guide for further information to aid in design.";
            infoText.Text = "These calculations may take several minutes.";
            btnClose.Enabled = false;
            timerLabel.Visible = false;
            // Restores the saved auto-close choice, which checkBoxAutoClose_CheckedChanged writes
            // back whenever the user changes it.
            checkBoxAutoClose.Checked = Project.Project.Instance.settings.User.CloseRFCalcsOnComplete;
            this.allDevices = allDevices;
        }

        /// <summary>
        /// Left null on success; it is set when a run fails or the CSV cannot be written, so the
        /// caller can read it after the form closes.
        /// </summary>
        public string ErrorMessage { get; set; }
        private void SetProgressEvent(int current, int max, string text)
        {
            // SetProgress can be raised from the worker task, so the update is moved to the UI
            // thread; Invoke blocks the worker until the controls are updated.
            if (progressBarX1.InvokeRequired)
            {
                SetProgressDelegate d = new SetProgressDelegate(SetCurrentProgress);
                progressBarX1.Invoke(d, new object[] { current, max, text });
            }
            else
            {
                SetCurrentProgress(current, max, text);
            }
        }
        private void SetCurrentProgress(int current, int max, string text)
        {
            // Maximum is set before Value so the new value is checked against the new range.
            progressBarX1.Maximum = max;
            progressBarX1.Value = current;
            // The percentage uses integer division, and a max of zero leaves the label unchanged;
            // e.g. current 37 and max 150 give 3700 / 150 = 24, shown as "text: 24%".
            if (max > 0) { progressLabel.Text = $"{text}: {((current * 100) / max)}%"; }
            if (!progressBarX1.Visible)
            {
                progressBarX1.Visible = true;
            }
        }

        private delegate void SetProgressDelegate(int current, int max, string text);

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // This only signals the token; the worker stops when it observes the token, and
            // frmRFCalculations_Shown then takes its cancellation branch.
            rfMgr.tokenSource.Cancel();
            btnStartCancel.Text = "Calculate";
            // From now on the same button restarts a run by calling the Shown handler again.
            btnStartCancel.Click -= btnCancel_Click;
            btnStartCancel.Click += frmRFCalculations_Shown;
            timerLabel.Text = "Cancelled";
            timerLabel.Visible = true;
            progressBarX1.Visible = false;
            btnClose.Enabled = true;
        }

        private async void frmRFCalculations_Shown(object sender, System.EventArgs e)
        {
            // When registration returns null, the handler returns before any button, token or
            // label is touched.
            var clientTask = Project.Project.Instance.AsyncManager.RegisterTask("frmRFCalculations_Shown");
            if(clientTask == null) { return; }
            try
            {
                CalcsStarted();
                if (!this.allDevices)
                {
                    // If a run is already in progress, no second one starts; the form just shows
                    // the current progress and waits for the manager's events.
                    if (!rfMgr.calcsRunning)
                    {
                        await Task.Run(() => rfMgr.CalculateAllRFLosses());
                        // Raising the event reaches CalcsFinished through the subscription made in
                        // the constructor.
                        rfMgr.RaiseCalculationsFinished();
                    }
                    else
                    {
                        SetCurrentProgress(rfMgr.currentProgress, rfMgr.maxProgress, rfMgr.currentStep);
                    }
                }
                else
                {
                    await Task.Run(() => rfMgr.CalculateAllRFLossesDeviceToDevice());
                    // This path calls CalcsFinished directly before exporting, not through the
                    // manager's event.
                    CalcsFinished();
                    WriteCSV();
                }
            }
            catch (OperationCanceledException)
            {
                CalcsCancelled();
            }
            catch (System.Exception ex)
            {

                // A cancellation wrapped inside another exception is also treated as a cancel, not
                // as an error.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.GetBaseException() is OperationCanceledException)
                    {
                        CalcsCancelled();
                        return;
                    }
                }
                // Any other failure closes the form and leaves the message in ErrorMessage.
                this.ErrorMessage = ex.Message;
                Close();
            }
            finally
            {
                // This runs on every exit after registration, including the early return for a
                // wrapped cancellation, so the registered task is reported complete.
                Project.Project Instance = Project.Project.Instance;
                Instance.AsyncManager.TaskComplete(clientTask);
            }
        }
        private void CalcsStarted()
        {
            // Removing both handlers before adding the cancel handler leaves exactly one attached,
            // whether the run began from the Shown event or from a restart.
            btnStartCancel.Click -= frmRFCalculations_Shown;
            btnStartCancel.Click -= btnCancel_Click;
            btnStartCancel.Click += btnCancel_Click;
            btnStartCancel.Text = "Cancel";
            btnStartCancel.Enabled = true;
            // A cancelled CancellationTokenSource stays cancelled, so each run needs a fresh
            // source and token on the manager.
            rfMgr.tokenSource = new System.Threading.CancellationTokenSource();
            rfMgr.cancellationToken = rfMgr.tokenSource.Token;
            timerLabel.Visible = false;
            progressLabel.Visible = true;
            progressBarX1.Invoke(new System.Action(() => progressBarX1.Visible = true));
        }

        private void CalcsCancelled()
        {
            rfMgr.RaiseCalculationsDirty();
        }

        private void CalcsFinished()
        {
            if (checkBoxAutoClose.Checked)
            {
                Close();
            }
            else
            {

                // For example, 12345 ms elapsed gives 12.345, shown as "Finished in 12.3 sec.".
                timerLabel.Text = $"Finished in {(rfMgr.CalcTimer.ElapsedMilliseconds / 1000.0):0.0} sec.";
                timerLabel.Visible = true;
                progressLabel.Visible = false;
                progressBarX1.Visible = false;
                // After a completed run the start button is disabled, so only Close is left to
                // press.
                btnStartCancel.Enabled = false;
                btnClose.Enabled = true;
            }
        }

        private void WriteCSV()
        {
            // Configure save file dialog box
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                // Show save file dialog box
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        var radios = rfMgr.Radios;
                        // Radios are keyed by display ID so the rows come out in ascending ID
                        // order. Display IDs of zero or below are skipped, and a repeated ID keeps
                        // the last radio seen.
                        var RadioDisplayIDSorted = new SortedDictionary<int, ProductInsert>();
                        foreach(var radio in radios)
                        {
                            var displayID  = Project.Project.Instance.DisplayIDManager.GetID(rfMgr.ParentDesignerID, radio.ID);
                            if(displayID > 0)
                            {
                                 RadioDisplayIDSorted[displayID] = radio;
                            }
                        }
                        // Target devices are the keys of the device-to-device results; they become
                        // the columns and are ordered the same way.
                        var targetDevices = rfMgr.Device2DeviceResults.Keys;
                        var TargetDevicesDisplayIDSorted = new SortedDictionary<int, ProductInsert>();
                        foreach(var targetDevice in targetDevices)
                        {
                            var displayID = Project.Project.Instance.DisplayIDManager.GetID(rfMgr.ParentDesignerID, targetDevice.ID);
                            if(displayID > 0)
                            {
                                TargetDevicesDisplayIDSorted[displayID] = targetDevice;
                            }
                        }

                        var sb = new StringBuilder();
                        // Header row: for example, target display IDs 3 and 7 give "Device
                        // ID,Location,3,7".
                        sb.AppendLine("Device ID,Location," + string.Join(",", TargetDevicesDisplayIDSorted.Keys.ToArray()));
                        
                        sb.AppendLine("nECYDs");
                        // Radios on Rows
                        foreach(var radioId in RadioDisplayIDSorted)
                        {
                            sb.Append(radioId.Key + ",");
                            // The location is quoted because its formatted coordinates contain
                            // commas.
                            sb.Append(
                                $"\"({radioId.Value.Basepoint.X:0.0}, {radioId.Value.Basepoint.Y:0.0}, {radioId.Value.Basepoint.Z:0.0})\"" + ",");
                            // Devices on columns
                            foreach(var radio in TargetDevicesDisplayIDSorted.Values)
                            {
                                // A missing result leaves an empty cell so the columns stay
                                // aligned with the header; each row ends with a trailing comma.
                                if(rfMgr.Radio2DeviceResults.ContainsKey(radio) && rfMgr.Radio2DeviceResults[radio].ContainsKey(radioId.Value))
                                {
                                    sb.Append($"{rfMgr.Radio2DeviceResults[radio][radioId.Value]:0.00}" + ",");
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                            }
                            sb.Append(Environment.NewLine);
                        }

                        sb.AppendLine("Devices");
                        // Devices on Rows
                        foreach(var radioId in TargetDevicesDisplayIDSorted)
                        {
                            sb.Append(radioId.Key + ",");
                            sb.Append(
                                $"\"({radioId.Value.Basepoint.X:0.0}, {radioId.Value.Basepoint.Y:0.0}, {radioId.Value.Basepoint.Z:0.0})\"" + ",");
                            // Devices on columns
                            foreach(var radio in TargetDevicesDisplayIDSorted.Values)
                            {
                                // Cells where the row and column are the same device are written
                                // as 0.
                                if(radio == radioId.Value)// Devices can't target themselves
                                {
                                    sb.Append("0" + ",");
                                }
                                else if(rfMgr.Device2DeviceResults.ContainsKey(radio) && rfMgr.Device2DeviceResults[radio].ContainsKey(radioId.Value))
                                {
                                    sb.Append($"{rfMgr.Device2DeviceResults[radio][radioId.Value]:0.00}" + ",");
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                            }
                            sb.Append(Environment.NewLine);
                        }
                        // FileIO.ForceExtension gives the chosen name a .csv extension before the
                        // file is written.
                        global::System.IO.File.WriteAllText(FileIO.ForceExtension(dlg.FileName, ".csv"), sb.ToString());
                    }
                    catch
                    {
                        // Any failure while building or writing the file is reported only through
                        // ErrorMessage and does not reach frmRFCalculations_Shown.
                        ErrorMessage = "Unable to write csv file";
                    }
                }
            }
        }

        private void checkBoxAutoClose_CheckedChanged(object sender, System.EventArgs e)
        {
            Project.Project.Instance.settings.User.CloseRFCalcsOnComplete = checkBoxAutoClose.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribing stops the manager from keeping a reference to this form and calling
            // into it after disposal.
            if (disposing && rfMgr != null)
            {
                rfMgr.SetProgress -= SetProgressEvent;
                rfMgr.CalculationsFinished -= CalcsFinished;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The start button is wired to btnCancel_Click here because the Shown handler starts a run
        /// as soon as the form appears.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStartCancel = new ButtonX();
            this.btnClose = new ButtonX();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.legalText = new LabelX();
            this.infoText = new LabelX();
            this.progressLabel = new LabelX();
            this.checkBoxAutoClose = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.timerLabel = new LabelX();
            this.SuspendLayout();
            // 
            // btnStartCancel
            // 
            this.btnStartCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnStartCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnStartCancel.Location = new System.Drawing.Point(2, 225);
            this.btnStartCancel.Name = "btnCancel";
            this.btnStartCancel.Size = new System.Drawing.Size(75, 23);
            this.btnStartCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnStartCancel.TabIndex = 1;
            this.btnStartCancel.Text = "Cancel";
            this.btnStartCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = AccessibleRole.PushButton;
            this.btnClose.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnClose.Location = new System.Drawing.Point(379, 225);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(96, 225);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.Size = new System.Drawing.Size(261, 23);
            this.progressBarX1.TabIndex = 6;
            this.progressBarX1.Text = "progressBarX1";
            // 
            // legalText
            // 
            this.legalText.BackgroundStyle.CornerType = eCornerType.Square;
            this.legalText.Location = new System.Drawing.Point(2, -11);
            this.legalText.Name = "legalText";
            this.legalText.Size = new System.Drawing.Size(452, 127);
            this.legalText.TabIndex = 18;
            this.legalText.Text = "Text";
            // 
            // infoText
            // 
            this.infoText.BackgroundStyle.CornerType = eCornerType.Square;
            this.infoText.Location = new System.Drawing.Point(2, 120);
            this.infoText.Name = "infoText";
            this.infoText.Size = new System.Drawing.Size(452, 33);
            this.infoText.TabIndex = 19;
            this.infoText.Text = "These calculations may take several minutes.";
            // 
            // progressLabel
            // 
            this.progressLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.progressLabel.Location = new System.Drawing.Point(2, 192);
            this.progressLabel.Name = "progressText";
            this.progressLabel.Size = new System.Drawing.Size(452, 33);
            this.progressLabel.TabIndex = 19;
            this.progressLabel.TextAlignment = System.Drawing.StringAlignment.Center;
            this.progressLabel.Text = "Set _ of _";
            // 
            // checkBoxAutoClose
            // 
            this.checkBoxAutoClose.BackgroundStyle.CornerType = eCornerType.Square;
            this.checkBoxAutoClose.Location = new System.Drawing.Point(9, 167);
            this.checkBoxAutoClose.Name = "checkBoxAutoClose";
            this.checkBoxAutoClose.Size = new System.Drawing.Size(445, 19);
            this.checkBoxAutoClose.Style = eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxAutoClose.TabIndex = 20;
            this.checkBoxAutoClose.Text = "Close on complete";
            this.checkBoxAutoClose.CheckedChanged += new System.EventHandler(this.checkBoxAutoClose_CheckedChanged);
            // 
            // timerLabel
            // 
            this.timerLabel.BackgroundStyle.CornerType = eCornerType.Square;
            this.timerLabel.Location = new System.Drawing.Point(83, 220);
            this.timerLabel.Name = "timerLabel";
            this.timerLabel.Size = new System.Drawing.Size(288, 33);
            this.timerLabel.TabIndex = 21;
            this.timerLabel.Text = "Calcs took ___ sec";
            this.timerLabel.TextAlignment = System.Drawing.StringAlignment.Center;
            this.timerLabel.Visible = false;
            // 
            // frmRFCalculations
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 30F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(456, 250);
            this.ControlBox = false;
            this.Controls.Add(this.timerLabel);
            this.Controls.Add(this.checkBoxAutoClose);
            this.Controls.Add(this.infoText);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.legalText);
            this.Controls.Add(this.progressBarX1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStartCancel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRFCalculations";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "nLight Signal Estimation";
            this.Shown += new System.EventHandler(this.frmRFCalculations_Shown);
            this.ResumeLayout(false);
        }
    }
}
