/*
 * Runs the firmware update screen as a borderless window cut to the shape of its background
 * bitmap, driving the update through a shared state handler. The constructor stores the updater,
 * state handler and device listener it is given. Load subscribes to the handler's events,
 * registers the device and bootloader VID, PID pairs, starts the listener on this window's handle,
 * and replays an event matching the current state so the screen picks up where the flow stands.
 * Window messages pass through the listener, and updater events become label, button and progress
 * bar changes. FormClosing undoes Load's set-up, and dragging the form, header or bar moves the
 * window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using CustomShapedFormRegion;

using DWORD = System.UInt32;

namespace MouseUpdater
{
    internal class frmDawnMouseUpdater : Form
    {
        /// <summary>
        /// Shared with the caller through the constructor's ref parameters and never created here,
        /// so this form only subscribes to them and releases its subscriptions.
        /// </summary>
        private DeviceUpdater mouseUpdater;
        private StateHandler stateHandler;
        private DeviceListener deviceListener;
        /// <summary>
        /// Both pairs are read from the updater in the constructor and registered with the listener
        /// in Load, so arrivals and departures of either are reported.
        /// </summary>
        private Common.VidPid DeviceVidPid;
        private Common.VidPid BLVidPid;
        private IContainer components;
        private Button ButtonUpdate;
        private Button ButtonClose;
        private Label labelHeader;
        private Label labelMouseUpdateStatus;
        private Label dbgLabelUpdaterStatus;
        private SmoothProgressBar.SmoothProgressBar progressBar;
        private Button ButtonNext;
        private Label DawnInfoText;
        /// <summary>
        /// Cursor position at the last mouse-down, relative to whichever control got it; MouseMove
        /// measures the drag offset from here.
        /// </summary>
        private Point lastPoint;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDawnMouseUpdater));
            this.ButtonUpdate = new System.Windows.Forms.Button();
            this.progressBar = new SmoothProgressBar.SmoothProgressBar();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelMouseUpdateStatus = new System.Windows.Forms.Label();
            this.dbgLabelUpdaterStatus = new System.Windows.Forms.Label();
            this.ButtonNext = new System.Windows.Forms.Button();
            this.DawnInfoText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ButtonUpdate
            // 
            this.ButtonUpdate.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.ButtonUpdate, "ButtonUpdate");
            this.ButtonUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonUpdate.ForeColor = System.Drawing.Color.Silver;
            this.ButtonUpdate.Name = "ButtonUpdate";
            this.ButtonUpdate.UseVisualStyleBackColor = false;
            this.ButtonUpdate.Click += new System.EventHandler(this.ButtonUpdate_Click);
            // 
            // progressBar
            // 
            this.progressBar.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.progressBar.BackColor = System.Drawing.Color.Transparent;
            this.progressBar.ForeColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 100;
            this.progressBar.Minimum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressBarColor = System.Drawing.Color.Blue;
            this.progressBar.Value = 0;
            this.progressBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseMove);
            this.progressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseDown);
            // 
            // ButtonClose
            // 
            this.ButtonClose.BackColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.UseVisualStyleBackColor = false;
            this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // labelHeader
            // 
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.ForeColor = System.Drawing.Color.Lime;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseMove);
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseDown);
            // 
            // labelMouseUpdateStatus
            // 
            this.labelMouseUpdateStatus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMouseUpdateStatus, "labelMouseUpdateStatus");
            this.labelMouseUpdateStatus.ForeColor = System.Drawing.Color.LightGray;
            this.labelMouseUpdateStatus.Name = "labelMouseUpdateStatus";
            // 
            // dbgLabelUpdaterStatus
            // 
            this.dbgLabelUpdaterStatus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dbgLabelUpdaterStatus, "dbgLabelUpdaterStatus");
            this.dbgLabelUpdaterStatus.ForeColor = System.Drawing.Color.Fuchsia;
            this.dbgLabelUpdaterStatus.Name = "dbgLabelUpdaterStatus";
            // 
            // ButtonNext
            // 
            this.ButtonNext.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.ButtonNext, "ButtonNext");
            this.ButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonNext.ForeColor = System.Drawing.Color.Silver;
            this.ButtonNext.Name = "ButtonNext";
            this.ButtonNext.UseVisualStyleBackColor = false;
            this.ButtonNext.Click += new System.EventHandler(this.ButtonNext_Click);
            // 
            // DawnInfoText
            // 
            this.DawnInfoText.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DawnInfoText, "DawnInfoText");
            this.DawnInfoText.ForeColor = System.Drawing.Color.LightGray;
            this.DawnInfoText.Name = "DawnInfoText";
            // 
            // frmDawnMouseUpdater
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.BackgroundImage = global::MouseUpdater.Properties.Resources.razerbladeBG;
            this.Controls.Add(this.DawnInfoText);
            this.Controls.Add(this.dbgLabelUpdaterStatus);
            this.Controls.Add(this.labelMouseUpdateStatus);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.ButtonNext);
            this.Controls.Add(this.ButtonUpdate);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "frmDawnMouseUpdater";
            this.TransparencyKey = System.Drawing.Color.DeepPink;
            this.Load += new System.EventHandler(this.frmDawnMouseUpdater_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmDawnMouseUpdater_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmDawnMouseUpdater_MouseDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDawnMouseUpdater_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmDawnMouseUpdater_MouseMove);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The UI culture is set before InitializeComponent because ApplyResources reads resources
        /// for the current UI culture, so setting it later would leave the text unlocalized.
        /// </summary>
        public frmDawnMouseUpdater(ref DeviceUpdater rMouseUpdater, ref StateHandler rStateHandler, ref DeviceListener rDeviceListener)
        {
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
            mouseUpdater = rMouseUpdater;
            InitializeComponent();
            stateHandler = rStateHandler;
            DeviceVidPid = mouseUpdater.GetDeviceVidPid();
            BLVidPid = mouseUpdater.GetBLVidPid();
            deviceListener = rDeviceListener;

            // The background is rescaled to a size chosen from the screen DPI, the window takes
            // that size, and Region clips the window to a shape built from the scaled bitmap; the
            // bitmap and graphics are disposed once the region is made.
            var graphics = this.CreateGraphics();
            var newSize = CustomShapedFormRegion.BitmapToRegion.GetNewSize((int)graphics.DpiX);
            var bg = new Bitmap(this.BackgroundImage, newSize);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Width = bg.Width;
            Height = bg.Height;
            Region = BitmapToRegion.getRegionFast(bg, Color.White, 100);
            bg.Dispose();
            graphics.Dispose();
        }

        ~frmDawnMouseUpdater()
        {
        }
        
        /// <summary>
        /// Maps each updater event to a screen change, and events not listed leave the screen as it
        /// is; a current-firmware report shows the version and then follows the same finish path as
        /// a completed update, and both removal events share one handler.
        /// </summary>
        private void HandleUpdaterEvent(object sender, UpdaterEvent e)
        {
            eEvent en_Event = e.Get();
            switch (en_Event)
            {
                case eEvent.EVENT_BOOTLOADER_ARRIVAL:
                {
                    OnBootloaderArrival();
                    break;
                }
                case eEvent.EVENT_DEVICE_START_DONE:
                {
                    OnDeviceStarted();
                    break;
                }
                case eEvent.EVENT_DEVICE_REMOVE:
                case eEvent.EVENT_BOOTLOADER_REMOVE:
                {
                    OnDeviceRemove();
                    break;
                }
                case eEvent.EVENT_FW_IS_CURRENT:
                {
                    ShowUpToDate();
                    OnFinishUpdate();
                    break;
                }
                case eEvent.EVENT_UPDATE_FINISHED:
                {
                    OnFinishUpdate();
                    break;
                }
                case eEvent.EVENT_ERASE_FLASH_START:
                {
                    OnEraseFlashStart();
                    break;
                }
                case eEvent.EVENT_STATE_CHANGE:
                {
                    ShowState();
                    break;
                }
                case eEvent.EVENT_PROCESS_DATA_START:
                {
                    OnProcessDataStart();
                    break;
                }
                case eEvent.EVENT_DOWNLOAD_DATA_START:
                {
                    OnDownloadDataStart();
                    break;
                }
            }
        }

        /// <summary>
        /// The listener sees every message before the base class does; it gets this window's handle
        /// in Load, so device notifications for it arrive here.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            deviceListener.Process(ref m);
            base.WndProc(ref m);
        }

        /// <summary>
        /// DoEvents processes queued window messages so the new bar value is painted before control
        /// returns to whatever raised the progress event.
        /// </summary>
        private void HandleProgressEvent(object sender, ProgressEvent e)
        {
            Common.SetProgressBar(ref progressBar, e.Get());
            Application.DoEvents();
        }

        /// <summary>
        /// The button is hidden before anything else so it can't be clicked twice, and Refresh
        /// paints the reset bar before DoEvent starts the update; the log line is written only
        /// after DoEvent returns.
        /// </summary>
        private void ButtonUpdate_Click(object sender, EventArgs e)
        {
            ButtonUpdate_Show(false);
            Common.KnockOutSystray();
            Common.ResetProgressBar(ref progressBar);
            this.Refresh(); //force screen updates
            stateHandler.DoEvent(eEvent.EVENT_UPDATE_BUTTON);           
            CLogger.getInstance().writeLog("ButtonUpdate() start", eLogLevel.LEVEL_EXCESSIVE);
        }

        /// <summary>
        /// The event is sent first and the form closed after, so FormClosing detaches the handlers
        /// only once the state handler has taken the event.
        /// </summary>
        private void ButtonNext_Click(object sender, EventArgs e)
        {
            stateHandler.DoEvent(eEvent.EVENT_NEXT_BUTTON);
            this.Close();
        }

        /// <summary>
        /// Application.Exit closes open forms, which raises FormClosing and its clean-up.
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Common.bExiting = true;
            Application.Exit();
        }

        /// <summary>
        /// Hidden and disabled together, so the button can't be activated while out of sight.
        /// </summary>
        private void ButtonUpdate_Show(bool show)
        {
            if (show)
            {
                ButtonUpdate.Enabled = true;
                ButtonUpdate.Visible = true;
            }
            else
            {
                ButtonUpdate.Enabled = false;
                ButtonUpdate.Visible = false;
            }
        }

        private void ButtonClose_Show(bool show)
        {
            if (show)
            {
                ButtonClose.Enabled = true;
                ButtonClose.Visible = true;
            }
            else
            {
                ButtonClose.Enabled = false;
                ButtonClose.Visible = false;
            }
        }
     
        /// <summary>
        /// Handlers are attached and the listener started before any event is sent, so events
        /// raised during the replay reach this form. The switch replays the event that leads to the
        /// current state, so a reopened form shows that state: waiting for the first user step
        /// replays bootloader arrival, waiting for the driver replays device start, waiting for the
        /// second user step replays current firmware, and any other state sends a start event.
        /// </summary>
        private void frmDawnMouseUpdater_Load(object sender, EventArgs e)
        {
            stateHandler.RaiseUpdaterEvent += HandleUpdaterEvent;
            stateHandler.RaiseProgressEvent += HandleProgressEvent;
            deviceListener.AddDevice(DeviceVidPid);
            deviceListener.AddDevice(BLVidPid);
            mouseUpdater.SubscribeEvents(ref deviceListener);
            deviceListener.Start(Handle);

            eState en_State = stateHandler.GetState();
            switch (en_State)
            {
                case eState.STATE_WAITING_USER1:
                    {
                        stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_ARRIVAL);
                        break;
                    }
                case eState.STATE_WAITING_DRIVER:
                    {
                        stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
                        break;
                    }
                case eState.STATE_WAITING_USER2:
                    {
                        stateHandler.DoEvent(eEvent.EVENT_FW_IS_CURRENT);
                        break;
                    }
                default:
                    {
                        stateHandler.DoEvent(eEvent.EVENT_STARTED);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reverses Load so a closed form keeps no listener registration or handler subscription
        /// that could still reach its disposed controls.
        /// </summary>
        private void frmDawnMouseUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            deviceListener.RemoveAll();
            mouseUpdater.UnsubscribeEvents(ref deviceListener);
            deviceListener.Stop(Handle);
            stateHandler.RaiseUpdaterEvent -= HandleUpdaterEvent;
            stateHandler.RaiseProgressEvent -= HandleProgressEvent;
        }

        /// <summary>
        /// Draws a 2-pixel lime frame one pixel outside the progress bar and a 3-pixel frame around
        /// the window, drawing through a graphics object made from the handle instead of the paint
        /// arguments; for a bar at Left 20, Top 200, Width 300 the frame starts at (19, 199) and is
        /// 302 wide.
        /// </summary>
        private void frmDawnMouseUpdater_Paint(object sender, PaintEventArgs e)
        {
            Brush brush = System.Drawing.Brushes.Lime;
            Pen pen = new Pen(brush);
            pen.Width = 2;
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.DrawRectangle(pen, progressBar.Left - 1, progressBar.Top - 1, progressBar.Width + 2, progressBar.Height + 2);
            pen.Width = 3;
            g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
            g.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Acts only while waiting for the driver; "0.00" keeps two decimals, so 1.5 is shown as
        /// "1.50".
        /// </summary>
        private void OnDeviceStarted()
        {
            eState en_State = stateHandler.GetState();
            if (en_State == eState.STATE_WAITING_DRIVER)
            {
                string version = mouseUpdater.dbFirmwareVersion.ToString("0.00");

                this.DawnInfoText.Text = "Current Firmware Version: V" + version;
                DawnInfoText.ForeColor = Color.White;

                this.DawnInfoText.Text = "Connect Imperator mouse in Bootloader mode";
                this.labelMouseUpdateStatus.Text = "Waiting Bootloader...";

                ButtonUpdate_Show(false);
                ButtonClose_Show(true);
            }
        }

        private void OnDeviceRemove()
        {
            ButtonClose_Show(true);
            ButtonUpdate_Show(false);
        }

        /// <summary>
        /// Only when waiting for the first user step are the buttons shown, and focus moves to
        /// Update so Enter starts it.
        /// </summary>
        public void OnBootloaderArrival()
        {
            eState en_State = stateHandler.GetState();
            if (en_State == eState.STATE_WAITING_USER1)
            {
                ButtonUpdate_Show(true);
                ButtonClose_Show(true);
                ButtonUpdate.Focus();
            }
        }

        private void OnEraseFlash()
        {
            ButtonClose_Show(false);
        }

        /// <summary>
        /// Close is hidden during the erase so the window can't be exited mid-write, and the bar
        /// restarts at zero for this phase.
        /// </summary>
        private void OnEraseFlashStart()
        {
            Common.ResetProgressBar(ref progressBar);
            ButtonClose_Show(false);
        }
        /// <summary>
        /// Each phase restarts the bar at zero, and Refresh paints it at once.
        /// </summary>
        private void OnProcessDataStart()
        {
            Common.ResetProgressBar(ref progressBar);
            this.Refresh();
        }

        private void OnDownloadDataStart()
        {
            Common.ResetProgressBar(ref progressBar);
            this.Refresh();
        }

        /// <summary>
        /// Next appears only when waiting for the second user step, while Close is shown in every
        /// case.
        /// </summary>
        private void OnFinishUpdate()
        {
            eState en_State = stateHandler.GetState();

            if (en_State == eState.STATE_WAITING_USER2)
            {
                ButtonNext.Enabled = true;
                ButtonNext.Visible = true;
                ButtonNext.Focus();
            }
            ButtonClose_Show(true);
            
            CLogger.getInstance().writeLog("Update Done", eLogLevel.LEVEL_EXCESSIVE);

            this.Refresh(); //force screen updates
        }

        /// <summary>
        /// The default ToString has no fixed decimals, so 1.5 shows as "1.5" here but "1.50" in
        /// OnDeviceStarted.
        /// </summary>
        private void ShowUpToDate()
        {
            DawnInfoText.ForeColor = Color.Lime;
            string version = mouseUpdater.dbFirmwareVersion.ToString();
            DawnInfoText.Text = "Found latest firmware v" + version + " - no update required";
        }

        /// <summary>
        /// Colors go back to light gray first so a red message from an earlier state doesn't carry
        /// over. The first three states change text only while the bar reads zero, so once progress
        /// has moved their messages leave the labels as they are.
        /// </summary>
        private void ShowState()
        {
            labelMouseUpdateStatus.ForeColor = Color.LightGray;
            DawnInfoText.ForeColor = Color.LightGray;
            eState en_State = stateHandler.GetState();

            switch (en_State)
            {
                case eState.STATE_WAITING_DEVICE:
                    {
                        if (progressBar.Value == 0)
                        {
                            this.labelMouseUpdateStatus.ForeColor = Color.Red;
                            this.labelMouseUpdateStatus.Text = "No Imperator Mouse detected";
                        }
                        break;
                    }
                case eState.STATE_WAITING_USER1:
                    {
                        if (progressBar.Value == 0)
                        {
                            this.labelMouseUpdateStatus.Text = "Imperator Mouse detected";
                            DawnInfoText.Text = "";
                        }
                        break;
                    }
                case eState.STATE_WAITING_DRIVER:
                    {
                        if (progressBar.Value == 0)
                        {
                            this.labelMouseUpdateStatus.Text = "Waiting for driver...";
                            DawnInfoText.Text = "Checking firmware version";
                        }
                        break;
                    }
                case eState.STATE_WAITING_BOOTLOADER:
                    {
                        this.labelMouseUpdateStatus.Text = "Entering Bootloader...";
                        break;
                    }
                case eState.STATE_ERASING_FLASH:
                    {
                        this.labelMouseUpdateStatus.Text = "Erasing flash...";
                        DawnInfoText.Text = "Update in progress - DO NOT unplug the Imperator mouse";
                        break;
                    }
                case eState.STATE_PROCESSING_DATA:
                    {
                        this.labelMouseUpdateStatus.Text = "Processing firmware data...";
                        break;
                    }
                case eState.STATE_DOWNLOADING:
                    {
                        this.labelMouseUpdateStatus.Text = "Updating Firmware...";
                        break;
                    }
                case eState.STATE_WAITING_USER2:
                    {
                        this.labelMouseUpdateStatus.Text = "Update completed";
                        DawnInfoText.Text = "";

                        break;
                    }
                case eState.STATE_FAILED:
                    {
                        this.labelMouseUpdateStatus.ForeColor = Color.Red;
                        this.labelMouseUpdateStatus.Text = "Firmware update failed";
                        DawnInfoText.Text = "";
                        break;
                    }
            }
        }

        private void frmDawnMouseUpdater_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// The offset moves the window under the cursor, so the cursor lands back at lastPoint and
        /// lastPoint needs no update: a press at (10, 5) and a move to (14, 7) shift the window 4
        /// right and 2 down.
        /// </summary>
        private void frmDawnMouseUpdater_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// Forwarding lets a drag start on the header or bar; their coordinates are relative to
        /// that control, which stays consistent because press and move both come from it.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseUpdater_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseUpdater_MouseMove(sender, e);
        }

        private void progressBar_MouseDown(object sender, MouseEventArgs e)
        {
            frmDawnMouseUpdater_MouseDown(sender, e);
        }

        private void progressBar_MouseMove(object sender, MouseEventArgs e)
        {
            frmDawnMouseUpdater_MouseMove(sender, e);
        }
    }
}
