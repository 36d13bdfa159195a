/*
 * Runs the window of a device firmware updater: it reflects state changes and progress reported by
 * the state handler and forwards window messages to the device listener. The constructor sizes and
 * shapes the borderless window from its DPI-scaled background image. Load subscribes the handlers,
 * registers the device and bootloader VID/PID pairs with the listener and starts it on the window
 * handle, then raises an event chosen from the current state. HandleUpdaterEvent routes each event
 * to an On… or Show… method that toggles buttons and texts. FormClosing undoes the Load setup, and
 * the mouse handlers let the user drag the window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;


namespace MouseUpdater
{
internal partial class frmLynnMouseUpdater : Form
{
  private DeviceUpdater mouseUpdater;
  private StateHandler stateHandler;
  private DeviceListener deviceListener;
  private Common.VidPid DeviceVidPid;
  private Common.VidPid BLVidPid;

  //---< ctor >---  
  public frmLynnMouseUpdater(ref DeviceUpdater rMouseUpdater, ref StateHandler rStateHandler, ref DeviceListener rDeviceListener)
  {
    // Set before InitializeComponent, because ApplyResources there reads localized resources for
    // the current UI culture.
    Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();
    mouseUpdater = rMouseUpdater;
    InitializeComponent();

    stateHandler = rStateHandler;
    // Both pairs are kept for Load, which registers them with the device listener.
    DeviceVidPid   = mouseUpdater.GetDeviceVidPid();
    BLVidPid  = mouseUpdater.GetBLVidPid();  
    deviceListener = rDeviceListener;
   
    // The window size and its Region come from the same bitmap, which is scaled by GetNewSize for
    // the screen's horizontal DPI, so the shape matches the window.
    Graphics g = Graphics.FromHwnd(this.Handle);
    Size s = CustomShapedFormRegion.BitmapToRegion.GetNewSize((int)g.DpiX);
    Bitmap bmp = new Bitmap(this.BackgroundImage, s);

    FormBorderStyle = FormBorderStyle.None;
    this.Width = bmp.Width;
    this.Height = bmp.Height;

    this.Region = CustomShapedFormRegion.BitmapToRegion.getRegionFast(bmp, Color.White, 100);
    bmp.Dispose();
    g.Dispose();
  }

  ~frmLynnMouseUpdater()
  {
  }
  //~~~< ctor >---

  //---« Updater Events »---
  private void HandleUpdaterEvent(object sender,  UpdaterEvent e)
  {
    // Events not listed in the switch are ignored.
    eEvent evnt = e.Get();

    switch (evnt)
    {
      case eEvent.EVENT_BOOTLOADER_ARRIVAL:
        OnBootloaderArrival();
        break;

      case eEvent.EVENT_DEVICE_START_DONE:
        OnDeviceStarted();
        break;

      case eEvent.EVENT_DEVICE_REMOVE:
      case eEvent.EVENT_BOOTLOADER_REMOVE:
        OnDeviceRemove();
        break;

      // An up-to-date result first shows the version message, then takes the same path as a
      // finished update.
      case eEvent.EVENT_FW_IS_CURRENT:
        ShowUpToDate();
        OnFinishUpdate();
        break;


      case eEvent.EVENT_UPDATE_FINISHED:
        OnFinishUpdate();
        break;

      case eEvent.EVENT_ERASE_FLASH_START:
        OnEraseFlashStart();
        break;

      case eEvent.EVENT_PROCESS_DATA_START:
        OnProcessDataStart();
        break;

      case eEvent.EVENT_DOWNLOAD_DATA_START:
        OnDownloadDataStart();
        break;

      case eEvent.EVENT_STATE_CHANGE:
        ShowState();     
        break;
    }
  }


  protected override void WndProc(ref Message m)
  {
    // Every message goes to the listener first and is then always passed on to normal processing.
    deviceListener.Process(ref m);
    base.WndProc(ref m);
  }
  //~~~« Updater Events »---

  //---« Progress Event »---
  private void HandleProgressEvent(object sender, ProgressEvent e)
  {
    Common.SetProgressBar(ref this.progressBar, e.Get());
    // Lets the form handle pending messages, such as repaints, between progress events.
    Application.DoEvents();
  }
  //~~~« Progress Event »---

  //---« UI Event »---
  private void ButtonUpdate_Click(object sender, EventArgs e)
  {
    // The Update button is hidden and disabled first, so it cannot be clicked again while the
    // update starts.
    ButtonUpdate_Show(false);

    Common.KnockOutSystray();
    Common.ResetProgressBar(ref progressBar);

    Refresh();
    // Raised after the bar is reset and the form is refreshed, so the cleared bar is drawn before
    // the state handler acts on the event.
    stateHandler.DoEvent(eEvent.EVENT_UPDATE_BUTTON);
    CLogger.getInstance().writeLog("ButtonUpdate() start", eLogLevel.LEVEL_EXCESSIVE);
  }

  private void ButtonNext_Click(object sender, EventArgs e)
  {
    stateHandler.DoEvent(eEvent.EVENT_NEXT_BUTTON);
    // Closing the form runs FormClosing, which detaches everything set up in Load.
    Close();
  }

  private void ButtonClose_Click(object sender, EventArgs e)
  {
    // Sets the shared exit flag before Application.Exit, which raises FormClosing on open forms.
    Common.bExiting = true;
    Application.Exit();
  }
  //~~~« UI Event »---

  //---« UI Control Show Logic »---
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
  //~~~« UI Control Show Logic »---

  //---« Form Events »--- 
  private void frmLynnMouseUpdater_Load(object sender, EventArgs e)
  {
    // Handlers are attached before the listener starts and before the switch below raises an
    // event, so the resulting updater events reach this form.
    stateHandler.RaiseUpdaterEvent += new System.EventHandler<UpdaterEvent>(this.HandleUpdaterEvent);
    stateHandler.RaiseProgressEvent += new System.EventHandler<ProgressEvent>(this.HandleProgressEvent);
    deviceListener.AddDevice(DeviceVidPid);
    deviceListener.AddDevice(BLVidPid);
    mouseUpdater.SubscribeEvents(ref deviceListener);
    deviceListener.Start(this.Handle);

    // A form opened in a later state raises that state's event; for example, STATE_WAITING_USER2
    // raises EVENT_FW_IS_CURRENT. Any other state raises EVENT_STARTED.
    switch (stateHandler.GetState())
    {
    default:
      stateHandler.DoEvent(eEvent.EVENT_STARTED);
      break;
    case eState.STATE_WAITING_USER1:
      stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_ARRIVAL);
      break;
    case eState.STATE_WAITING_DRIVER:
      stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
      break;
    case eState.STATE_WAITING_USER2:
      stateHandler.DoEvent(eEvent.EVENT_FW_IS_CURRENT);
      break;
    }
  }

  private void frmLynnMouseUpdater_FormClosing(object sender, FormClosingEventArgs e)
  {
    // Reverses Load: the devices are removed, the updater is unsubscribed, the listener is stopped
    // and then the form's handlers are detached.
    deviceListener.RemoveAll();
    mouseUpdater.UnsubscribeEvents(ref deviceListener);
    deviceListener.Stop(this.Handle);

    stateHandler.RaiseUpdaterEvent -= HandleUpdaterEvent;
    stateHandler.RaiseProgressEvent -= HandleProgressEvent;
  }

  private void frmLynnMouseUpdater_Paint(object sender, PaintEventArgs e)
  {
    Brush b = Brushes.Lime;
    Pen p = new Pen(b);
    p.Width = 2;
    Graphics g = Graphics.FromHwnd(this.Handle);
    // Drawn one pixel outside the bar: a bar at Left 10 with Width 200 gets a frame from x 9
    // spanning 202 pixels.
    g.DrawRectangle(p, progressBar.Left - 1, progressBar.Top - 1, progressBar.Width + 2, progressBar.Height + 2);
    p.Width = 3;
    g.DrawRectangle(p, 0, 0, this.Width-1, this.Height-1);
    g.Dispose();
    p.Dispose();
  }
  //~~~« Form Events »---

  //---« state OnEnter/OnExit »---
  //---« DEVICE STARTED DONE »---
  private void OnDeviceStarted()
  {
    // Acts only in STATE_WAITING_DRIVER; with format "0.00" a version of 1.5 becomes "1.50".
    if(stateHandler.GetState() == eState.STATE_WAITING_DRIVER)
    { 
      String verDebug = mouseUpdater.dbFirmwareVersion.ToString("0.00");
      PrinetorInfoText.Text = "Current Firmware Version: V" + verDebug;
      PrinetorInfoText.ForeColor = Color.White;
      PrinetorInfoText.Text = "Connect Naga mouse in Bootloader mode";
      labelMouseUpdateStatus.Text = "Waiting Bootloader...";
      ButtonUpdate_Show(false);
      ButtonClose_Show(true);
    }
  }
  //~~~« DEVICE STARTED DONE »---

  //---« DEVICE REMOVE »---
  private void OnDeviceRemove()
  {
    ButtonClose_Show(true);
    ButtonUpdate_Show(false);
  }
  //~~~« DEVICE REMOVE »---

  //---« BOOTLOADER ARRIVAL »---
  public void OnBootloaderArrival()
  {
    // The Update button is offered and focused only while the state is STATE_WAITING_USER1.
    if (stateHandler.GetState() == eState.STATE_WAITING_USER1)
    {
      ButtonUpdate_Show(true);
      ButtonClose_Show(true);
      ButtonUpdate.Focus();
    }
  }
  //~~~« BOOTLOADER ARRIVAL »---

  //---« ERASE FLASH »---
  private void OnEraseFlash()
  {
    ButtonClose_Show(false);
  }
  
  /// <summary>
  /// The bar is cleared and Close is hidden for the rest of the update, until OnDeviceRemove or
  /// OnFinishUpdate shows it again.
  /// </summary>
  private void OnEraseFlashStart()
  {
    Common.ResetProgressBar(ref progressBar);
    ButtonClose_Show(false);
  }
  //~~~« ERASE FLASH »---

  //---« PROCESS DATA »---
  private void OnProcessDataStart()
  {
    Common.ResetProgressBar(ref progressBar);
    Refresh();
  }
  //~~~« PROCESS DATA »---

  //---« DOWNLOAD DATA »---
  private void OnDownloadDataStart()
  {
    Common.ResetProgressBar(ref progressBar);
    Refresh();
  }
  //~~~« DOWNLOAD DATA »---



  //---« FINISH UPDATE »---
  private void OnFinishUpdate()
  {
    // Next appears only in STATE_WAITING_USER2. Close is shown in every state, so a finish reached
    // in another state still offers a way out.
    if (stateHandler.GetState() == eState.STATE_WAITING_USER2)
    {
      ButtonNext.Enabled = true;
      ButtonNext.Visible = true;
      ButtonNext.Focus();
    }
    ButtonClose_Show(true);
    CLogger.getInstance().writeLog("Update Done", eLogLevel.LEVEL_EXCESSIVE);
    Refresh();
  }
  //~~~« FINISH UPDATE »---

  //---« firmware is up to date »---
  private void ShowUpToDate()
  {
    PrinetorInfoText.ForeColor = Color.Lime;
    // Default formatting here, so 1.5 shows as "1.5", unlike the "0.00" format used in
    // OnDeviceStarted.
    String verDebug = mouseUpdater.dbFirmwareVersion.ToString();
    PrinetorInfoText.Text = "Found latest firmware v" + verDebug + " - no update required";
  }
  //~~~« firmware is up to date »---

  //---« show controller state »---
  private void ShowState()
  {
    // Colors go back to LightGray first, so the red from STATE_FAILED or STATE_WAITING_DEVICE does
    // not carry over into the next state.
    labelMouseUpdateStatus.ForeColor = Color.LightGray;
    PrinetorInfoText.ForeColor = Color.LightGray;

    switch (stateHandler.GetState())
    {
    default:
      break;
    case eState.STATE_WAITING_DEVICE:
      // The message changes only while the bar is at 0; with progress such as 40 the label keeps
      // its previous text.
      if (progressBar.Value == 0)
      {
        labelMouseUpdateStatus.ForeColor = Color.Red;
        labelMouseUpdateStatus.Text = "No Naga Mouse detected";
      }
      break;
    case eState.STATE_WAITING_USER1:
      labelMouseUpdateStatus.Text = "Naga Mouse detected";
      PrinetorInfoText.Text = "";
      break;      
    case eState.STATE_WAITING_DRIVER:
      // Same rule as above: these texts are set only while no progress has been shown.
      if (progressBar.Value == 0)
      {
        labelMouseUpdateStatus.Text = "Waiting for driver...";
        PrinetorInfoText.Text = "Checking firmware version";
      }
      break;
    case eState.STATE_WAITING_BOOTLOADER:
      labelMouseUpdateStatus.Text = "Entering Bootloader...";
      break;
    case eState.STATE_ERASING_FLASH:
      labelMouseUpdateStatus.Text = "Erasing flash...";
      PrinetorInfoText.Text = "Update in progress - DO NOT unplug the Naga mouse";
      break;
    case eState.STATE_PROCESSING_DATA:
      labelMouseUpdateStatus.Text = "Processing firmware data...";
      break;
    case eState.STATE_DOWNLOADING:
      labelMouseUpdateStatus.Text = "Updating Firmware...";
      break;
   case eState.STATE_WAITING_USER2:
      labelMouseUpdateStatus.Text = "Update completed";
      PrinetorInfoText.Text = "";
      break;
    case eState.STATE_FAILED:
      labelMouseUpdateStatus.ForeColor = Color.Red;
      labelMouseUpdateStatus.Text = "Firmware update failed";
      PrinetorInfoText.Text = "";
      break;
    }
  }
  //~~~« show controller state »---
  //~~~« state OnEnter/OnExit »---

  //---« move window while pressed »---
  Point lastPoint;
  /// <summary>
  /// Records where the press happened, in the coordinates of the control that received it;
  /// MouseMove uses this as its reference point.
  /// </summary>
  private void frmLynnMouseUpdater_MouseDown(object sender, MouseEventArgs e)
  {
    lastPoint = new Point(e.X, e.Y);
  }

  private void frmLynnMouseUpdater_MouseMove(object sender, MouseEventArgs e)
  {
    if (e.Button == MouseButtons.Left)
    {
      // The window moves by the pointer's offset from the press point: a press at (50,10) followed
      // by a move to (60,12) shifts the window 10 pixels right and 2 pixels down.
      this.Left += e.X - lastPoint.X;
      this.Top += e.Y - lastPoint.Y;
    }
  }

  private void labelHeader_MouseDown(object sender, MouseEventArgs e)
  {
    // Press and move on the header both come from the same control, so their coordinates match and
    // dragging the header moves the window.
    frmLynnMouseUpdater_MouseDown(sender, e);
  }
  private void labelHeader_MouseMove(object sender, MouseEventArgs e)
  {
    frmLynnMouseUpdater_MouseMove(sender, e);
  }


  private void progressBar_MouseDown(object sender, MouseEventArgs e)
  {
    // Same delegation for the progress bar, so it can also be used to drag the window.
    frmLynnMouseUpdater_MouseDown(sender, e);
  }
  private void progressBar_MouseMove(object sender, MouseEventArgs e)
  {
    frmLynnMouseUpdater_MouseMove(sender, e);
  }
  //~~~« move window while pressed »---
}
}
