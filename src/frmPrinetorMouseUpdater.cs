/*
 * Runs a mouse firmware update from a borderless window shaped like its background bitmap, driven
 * by a shared state handler. The constructor takes the updater, state handler and device listener
 * by reference. It sizes the window and clips it to a region built from the background image at
 * the screen DPI. On Load it subscribes to the handler's updater and progress events, registers
 * two VidPid values with the listener, starts notifications on the window handle and fires an
 * event matching the state already reached; FormClosing undoes these steps. Each window message
 * passes through the listener, and handler events become label text, button visibility and
 * progress-bar changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using SmoothProgressBar;
using static MouseUpdater.Common;

namespace MouseUpdater
{
    internal class frmPrinetorMouseUpdater : Form
    {
        private System.ComponentModel.IContainer components = null;
        #region VARIABLES AND TYPES
        System.Windows.Forms.Button ButtonUpdate;
        System.Windows.Forms.Button ButtonClose;
        System.Windows.Forms.Label labelHeader;
        System.Windows.Forms.Label labelMouseUpdateStatus;
        System.Windows.Forms.Label dbgLabelUpdaterStatus;
        SmoothProgressBar.SmoothProgressBar progressBar;
        System.Windows.Forms.Button ButtonNext;
        System.Windows.Forms.Label PrinetorInfoText;

        /// <summary>
        /// Shared with the caller through the constructor; supplies both VidPid values and the
        /// firmware version shown in the info text.
        /// </summary>
        DeviceUpdater mouseUpdater;
        StateHandler stateHandler;
        DeviceListener deviceListener;
        /// <summary>
        /// Read from GetDeviceVidPid in the constructor and registered with the listener on Load.
        /// </summary>
        VidPid DeviceVidPid;
        /// <summary>
        /// Read from GetBLVidPid in the constructor and registered alongside DeviceVidPid.
        /// </summary>
        VidPid BLVidPid;
        /// <summary>
        /// Drag anchor: the mouse position, in the pressed control's client coordinates, at the
        /// last left-button press.
        /// </summary>
        Point lastPoint;

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Every control's localized layout and text come from resources.ApplyResources, so strings
        /// depend on the current UI culture when this runs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrinetorMouseUpdater));
            this.ButtonUpdate = new System.Windows.Forms.Button();
            this.progressBar = new SmoothProgressBar.SmoothProgressBar();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelMouseUpdateStatus = new System.Windows.Forms.Label();
            this.dbgLabelUpdaterStatus = new System.Windows.Forms.Label();
            this.ButtonNext = new System.Windows.Forms.Button();
            this.PrinetorInfoText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ButtonUpdate
            // 
            resources.ApplyResources(this.ButtonUpdate, "ButtonUpdate");
            this.ButtonUpdate.BackColor = System.Drawing.Color.Black;
            this.ButtonUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonUpdate.ForeColor = System.Drawing.Color.Silver;
            this.ButtonUpdate.Name = "ButtonUpdate";
            this.ButtonUpdate.UseVisualStyleBackColor = false;
            this.ButtonUpdate.Click += new System.EventHandler(this.ButtonUpdate_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.progressBar.BackColor = System.Drawing.Color.Transparent;
            this.progressBar.ForeColor = System.Drawing.Color.Transparent;
            this.progressBar.Maximum = 100;
            this.progressBar.Minimum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressBarColor = System.Drawing.Color.Blue;
            this.progressBar.Value = 0;
            this.progressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseDown);
            this.progressBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.progressBar_MouseMove);
            // 
            // ButtonClose
            // 
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.BackColor = System.Drawing.Color.DimGray;
            this.ButtonClose.BackgroundImage = global::MouseUpdater.Properties.Resources.Close;
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.UseVisualStyleBackColor = false;
            this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // labelHeader
            // 
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelHeader.ForeColor = System.Drawing.Color.Lime;
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseDown);
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelHeader_MouseMove);
            // 
            // labelMouseUpdateStatus
            // 
            resources.ApplyResources(this.labelMouseUpdateStatus, "labelMouseUpdateStatus");
            this.labelMouseUpdateStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelMouseUpdateStatus.ForeColor = System.Drawing.Color.LightGray;
            this.labelMouseUpdateStatus.Name = "labelMouseUpdateStatus";
            // 
            // dbgLabelUpdaterStatus
            // 
            resources.ApplyResources(this.dbgLabelUpdaterStatus, "dbgLabelUpdaterStatus");
            this.dbgLabelUpdaterStatus.BackColor = System.Drawing.Color.Transparent;
            this.dbgLabelUpdaterStatus.ForeColor = System.Drawing.Color.Fuchsia;
            this.dbgLabelUpdaterStatus.Name = "dbgLabelUpdaterStatus";
            // 
            // ButtonNext
            // 
            resources.ApplyResources(this.ButtonNext, "ButtonNext");
            this.ButtonNext.BackColor = System.Drawing.Color.Black;
            this.ButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonNext.ForeColor = System.Drawing.Color.Silver;
            this.ButtonNext.Name = "ButtonNext";
            this.ButtonNext.UseVisualStyleBackColor = false;
            this.ButtonNext.Click += new System.EventHandler(this.ButtonNext_Click);
            // 
            // PrinetorInfoText
            // 
            resources.ApplyResources(this.PrinetorInfoText, "PrinetorInfoText");
            this.PrinetorInfoText.BackColor = System.Drawing.Color.Transparent;
            this.PrinetorInfoText.ForeColor = System.Drawing.Color.LightGray;
            this.PrinetorInfoText.Name = "PrinetorInfoText";
            // 
            // frmPrinetorMouseUpdater
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.BackgroundImage = global::MouseUpdater.Properties.Resources.razerbladeBG;
            this.Controls.Add(this.PrinetorInfoText);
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
            this.Name = "frmPrinetorMouseUpdater";
            this.TransparencyKey = System.Drawing.Color.DeepPink;
            this.Load += new System.EventHandler(this.frmPrinetorMouseUpdater_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmPrinetorMouseUpdater_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmPrinetorMouseUpdater_MouseDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmPrinetorMouseUpdater_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmPrinetorMouseUpdater_MouseMove);
            this.ResumeLayout(false);
           

        }
        public frmPrinetorMouseUpdater(ref DeviceUpdater rMouseUpdater, ref StateHandler rStateHandler, ref DeviceListener rDeviceListener)
        {

            // Must run before InitializeComponent, because ApplyResources reads CurrentUICulture
            // to pick the localized resources.
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
            mouseUpdater = rMouseUpdater;

            InitializeComponent();
            stateHandler = rStateHandler;
            // Depends on mouseUpdater having been assigned above.
            DeviceVidPid = mouseUpdater.GetDeviceVidPid();
            BLVidPid = mouseUpdater.GetBLVidPid();
            this.deviceListener = rDeviceListener;

            // Setting up region of window
            
            Graphics g = Graphics.FromHwnd(this.Handle);
            // Reading this.Handle forces window creation; the DPI then picks the size the
            // background is scaled to, and the window takes that exact size so the region matches
            // it.
            Size dpiBasedSize = CustomShapedFormRegion.BitmapToRegion.GetNewSize((int)g.DpiX);
            Bitmap dpiBasedImage = new Bitmap(this.BackgroundImage, dpiBasedSize);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Width = dpiBasedImage.Width;
            this.Height = dpiBasedImage.Height;
            // The region is computed from the scaled copy, which can be disposed right after
            // because only the Region is kept.
            this.Region = CustomShapedFormRegion.BitmapToRegion.getRegionFast(dpiBasedImage, Color.White,100);    
            dpiBasedImage.Dispose();
            g.Dispose();
        }
        ~frmPrinetorMouseUpdater()
        {
        }
        /// <summary>
        /// Maps state-handler events onto UI updates; events in the trailing case list, and any
        /// unlisted event, change nothing here.
        /// </summary>
        private void HandleUpdaterEvent(Object sender, UpdaterEvent e)
        {
            switch (e.Get())
            {
                case eEvent.EVENT_BOOTLOADER_ARRIVAL: OnBootloaderArrival(); break;
                case eEvent.EVENT_DEVICE_START_DONE: OnDeviceStarted(); break;
                case eEvent.EVENT_DEVICE_REMOVE:
                case eEvent.EVENT_BOOTLOADER_REMOVE: OnDeviceRemove(); break;
                // An up-to-date firmware shows its message, then goes through the same finish
                // handling as a completed update.
                case eEvent.EVENT_FW_IS_CURRENT: ShowUpToDate(); OnFinishUpdate(); break;
                case eEvent.EVENT_UPDATE_FINISHED: OnFinishUpdate(); break;
                case eEvent.EVENT_ERASE_FLASH_START: OnEraseFlashStart(); break;
                case eEvent.EVENT_PROCESS_DATA_START: OnProcessDataStart(); break;
                case eEvent.EVENT_DOWNLOAD_DATA_START: OnDownloadDataStart(); break;
                case eEvent.EVENT_STATE_CHANGE: ShowState(); break;

                case eEvent.EVENT_STARTED:
                case eEvent.EVENT_UPDATE_BUTTON:
                case eEvent.EVENT_UPDATE_STARTED:
                case eEvent.EVENT_DEVICE_DETECT:
                case eEvent.EVENT_DEVICE_START_START:
                case eEvent.EVENT_BOOTLOADER_DETECT:
                case eEvent.EVENT_BOOTLOADER_SWITCH_START:
                case eEvent.EVENT_BOOTLOADER_SWITCH_DONE:
                case eEvent.EVENT_BOOTLOADER_READY:
                case eEvent.EVENT_ERASE_FLASH_DONE:
                case eEvent.EVENT_ERASE_FLASH_FAIL:

                case eEvent.EVENT_PROCESS_DATA_END:
                case eEvent.EVENT_DOWNLOAD_DATA_END:
                case eEvent.EVENT_NEXT_BUTTON:
                case eEvent.EVENT_TIMEOUT:
                case eEvent.EVENT_UPDATE_FAILED:
                default:
                    break;
            }
            return;

        }
        /// <summary>
        /// The listener sees each message before the default handling; it is fed by the
        /// notifications registered with Start(this.Handle) on Load.
        /// </summary>
        protected override void WndProc(ref Message m)
        {           
            deviceListener.Process(ref m);
            base.WndProc(ref m);
        }
        private void HandleProgressEvent(Object sender, ProgressEvent e)
        {
            Common.SetProgressBar(ref progressBar, e.Get());
            // Pumps queued window messages so the new bar value can be painted before control
            // returns to whoever raised the event.
            Application.DoEvents();
        }
        /// <summary>
        /// The Update button is hidden and disabled first so it cannot be pressed twice, and
        /// Refresh repaints the reset bar before the state handler takes over.
        /// </summary>
        private void ButtonUpdate_Click(object sender, EventArgs e)
        {
            ButtonUpdate_Show(false);
            Common.KnockOutSystray();            
            Common.ResetProgressBar(ref progressBar);
            this.Refresh();
            stateHandler.DoEvent(eEvent.EVENT_UPDATE_BUTTON);
            CLogger.getInstance().writeLog("ButtonUpdate() start", eLogLevel.LEVEL_EXCESSIVE);
        }        
        private void ButtonNext_Click(object sender, EventArgs e)
        {
            stateHandler.DoEvent(eEvent.EVENT_NEXT_BUTTON);
            // Closing triggers FormClosing, which detaches this form from the listener and the
            // state handler.
            this.Close();
        }
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Common.bExiting = true;
            // Ends the whole application, not just this form; Application.Exit still raises
            // FormClosing, so the cleanup there runs.
            Application.Exit();
        }
        /// <summary>
        /// Enabled and Visible are always set together, so a hidden button can't take keyboard
        /// input.
        /// </summary>
        private void ButtonUpdate_Show(bool show)
        {
            if(show)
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
            if(show)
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
        /// Events are subscribed and devices added before Start, so notifications arriving right
        /// after registration find the handlers in place.
        /// </summary>
        private void frmPrinetorMouseUpdater_Load(object sender, EventArgs e)
        {
            // Subscribing events
            stateHandler.RaiseUpdaterEvent += new EventHandler<UpdaterEvent>(HandleUpdaterEvent);
            stateHandler.RaiseProgressEvent += new EventHandler<ProgressEvent>(HandleProgressEvent);

            // Adding target devices
            deviceListener.AddDevice(DeviceVidPid);
            deviceListener.AddDevice(BLVidPid);

            // Subscribing mouseupdater to events
            mouseUpdater.SubscribeEvents(ref deviceListener);

            // Registering for (R)enumeration of devices
            deviceListener.Start(this.Handle);


            // The form can open after the state machine has already moved on; the event matching
            // that state is fired so the window catches up, e.g. STATE_WAITING_USER2 replays
            // EVENT_FW_IS_CURRENT.
            eState currState = stateHandler.GetState();
            switch (currState)
            {
                case eState.STATE_WAITING_USER1: 
                    stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_ARRIVAL); 
                    break;
                // For usbcontrol_v3, driver is ready after start(), straight proceed into switching event
                case eState.STATE_WAITING_DRIVER: 
                    stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE); 
                    break;
                case eState.STATE_WAITING_USER2:
                    stateHandler.DoEvent(eEvent.EVENT_FW_IS_CURRENT);
                    break;
                default: 
                    stateHandler.DoEvent(eEvent.EVENT_STARTED); 
                    break;
            }
        }
        /// <summary>
        /// Reverses the Load setup: devices, updater subscription, notifications, then this form's
        /// own event handlers.
        /// </summary>
        private void frmPrinetorMouseUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removing all target devices
            deviceListener.RemoveAll();

            // Unsubscribing Mouseupdater events from devicelistener
            mouseUpdater.UnsubscribeEvents(ref deviceListener);

            // Stopping device notifications
            deviceListener.Stop(this.Handle);

            // Removing event subcription
            stateHandler.RaiseUpdaterEvent -= new EventHandler<UpdaterEvent>(HandleUpdaterEvent);
            stateHandler.RaiseProgressEvent -= new EventHandler<ProgressEvent>(HandleProgressEvent);
        }
        /// <summary>
        /// Draws a 2-pixel lime frame one pixel outside the progress bar, then a 3-pixel frame
        /// around the window's edge.
        /// </summary>
        private void frmPrinetorMouseUpdater_Paint(object sender, PaintEventArgs e)
        {          
            Brush aBrush = Brushes.Lime;
            Pen myPen = new Pen(aBrush);
            myPen.Width = 2.0F;
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.DrawRectangle(myPen, progressBar.Left - 1, progressBar.Top - 1, progressBar.Width + 2, progressBar.Height + 2);
            myPen.Width = 3.0f;
            g.DrawRectangle(myPen, 0, 0, this.Width - 1, this.Height - 1);
            g.Dispose();
            myPen.Dispose();
        }
        /// <summary>
        /// Acts only while the handler is in STATE_WAITING_DRIVER: prompts for the mouse in
        /// bootloader mode, hides Update and shows Close.
        /// </summary>
        private void OnDeviceStarted()
        {
            if (stateHandler.GetState() == eState.STATE_WAITING_DRIVER)
            {
                string verString = mouseUpdater.dbFirmwareVersion.ToString("0.00");
                PrinetorInfoText.Text = "Current Firmware Version: " + "V" + verString;                
                PrinetorInfoText.ForeColor = System.Drawing.Color.White;                
                PrinetorInfoText.Text = "Connect Orochi mouse in Bootloader mode";
                labelMouseUpdateStatus.Text = "Waiting Bootloader...";
                ButtonUpdate_Show(false);
                ButtonClose_Show(true);
            }
        }
        private void OnDeviceRemove()
        {
            ButtonClose_Show(true);
            ButtonUpdate_Show(false);
        }
        public void OnBootloaderArrival()
        {
            // The Update button is offered only in STATE_WAITING_USER1; focusing it lets Enter
            // start the update.
            if (stateHandler.GetState() == eState.STATE_WAITING_USER1)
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
        /// Close stays hidden while flash is erased and written; OnFinishUpdate and OnDeviceRemove
        /// bring it back.
        /// </summary>
        private void OnEraseFlashStart()
        {            
            Common.ResetProgressBar(ref progressBar);
            ButtonClose_Show(false);
        }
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
        /// Runs for both a finished update and a firmware found current; Next appears only in
        /// STATE_WAITING_USER2, while Close is shown in every state.
        /// </summary>
        private void OnFinishUpdate()
        {
            if (stateHandler.GetState() == eState.STATE_WAITING_USER2)
            {
                // Update successful && mouse device has been detected, it's safe to unplug now
                ButtonNext.Enabled = true;
                ButtonNext.Visible = true;

                ButtonNext.Focus();
            }
            ButtonClose_Show(true);
            CLogger.getInstance().writeLog("Update Done", eLogLevel.LEVEL_EXCESSIVE);
            this.Refresh();

        }
        private void ShowUpToDate()
        {      
            PrinetorInfoText.ForeColor = System.Drawing.Color.Lime;
            // Default formatting, unlike the "0.00" used in OnDeviceStarted: 1.5 gives "1.5" here
            // but "1.50" there.
            string verString = mouseUpdater.dbFirmwareVersion.ToString();
            PrinetorInfoText.Text = "Found latest firmware v" + verString + " - no update required";
        }
        /// <summary>
        /// Colors are reset first so red set for an earlier state doesn't carry over into the next
        /// message.
        /// </summary>
        private void ShowState()
        {
           labelMouseUpdateStatus.ForeColor = System.Drawing.Color.LightGray;
           PrinetorInfoText.ForeColor = System.Drawing.Color.LightGray;

            switch (stateHandler.GetState())
            {
                
                case (eState.STATE_WAITING_DEVICE):
                    // Several states change text only while the bar is at 0, i.e. before any
                    // progress arrives after the last reset, so a finished bar keeps its last
                    // status.
                    if (progressBar.Value == 0)
                    {
                        labelMouseUpdateStatus.ForeColor = System.Drawing.Color.Red;
                        labelMouseUpdateStatus.Text = "No Orochi Mouse detected";
                    }
                    break;
                case (eState.STATE_WAITING_USER1):
                    if (progressBar.Value == 0)
                    {
                        labelMouseUpdateStatus.Text = "Orochi Mouse detected";
                        PrinetorInfoText.Text = "";
                    }
                    break;

                case (eState.STATE_WAITING_DRIVER):
                    if (progressBar.Value == 0)
                    {
                        labelMouseUpdateStatus.Text = "Waiting for driver...";
                        PrinetorInfoText.Text =  "Checking firmware version";
                    }
                    break;

                case (eState.STATE_WAITING_BOOTLOADER):
                    labelMouseUpdateStatus.Text = "Entering Bootloader...";
                    break;

                case (eState.STATE_ERASING_FLASH):
                    labelMouseUpdateStatus.Text =  "Erasing flash...";

                    PrinetorInfoText.Text = "Update in progress - DO NOT unplug the Orochi mouse";

                    break;

                case (eState.STATE_PROCESSING_DATA):
                   labelMouseUpdateStatus.Text = "Processing firmware data...";
                    break;

                case (eState.STATE_DOWNLOADING):
                    labelMouseUpdateStatus.Text =  "Updating Firmware...";
                    break;

                case (eState.STATE_WAITING_USER2):
                       labelMouseUpdateStatus.Text = "Update completed";
                      PrinetorInfoText.Text = "";
                    break;

                case (eState.STATE_FAILED):
                    labelMouseUpdateStatus.ForeColor = System.Drawing.Color.Red;
                    labelMouseUpdateStatus.Text = "Firmware update failed";
                    PrinetorInfoText.Text = "";
                    break;

                default: break;
            }
            return;
        }
        private void frmPrinetorMouseUpdater_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Moves the window by the offset from the anchor; with the anchor at (10,5) and the cursor
        /// at (14,8), Left grows by 4 and Top by 3. As the window follows, the cursor stays near
        /// the anchor in client coordinates.
        /// </summary>
        private void frmPrinetorMouseUpdater_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// The header label acts as a drag handle; its coordinates are relative to the label, but
        /// press and move come from the same control, so the offset stays consistent.
        /// </summary>
        private void labelHeader_MouseDown(object sender, MouseEventArgs e)
        {
            frmPrinetorMouseUpdater_MouseDown(sender, e);
        }

        private void labelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            frmPrinetorMouseUpdater_MouseMove(sender, e);
        }

        /// <summary>
        /// Like the header, the progress bar forwards presses and moves so dragging works from it
        /// too.
        /// </summary>
        private void progressBar_MouseDown(object sender, MouseEventArgs e)
        {
            frmPrinetorMouseUpdater_MouseDown(sender, e);
        }

        private void progressBar_MouseMove(object sender, MouseEventArgs e)
        {
            frmPrinetorMouseUpdater_MouseMove(sender, e);
        }
    }
}
