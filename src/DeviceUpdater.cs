/*
 * Drives one mouse's firmware update by turning updater events and USB arrival or removal notices
 * into events on a shared StateHandler. Updater events come in through HandleUpdaterEvent. Device
 * notices come in through HandleDeviceListenerEvent and are matched against the device and
 * bootloader VID/PID pairs read in the constructor. On the update button, the code starts the
 * update at once if the bootloader is connected. Otherwise it compares the mouse's reported
 * firmware version with the target and either reports the firmware as current or repeatedly asks
 * the mouse to enter its bootloader. SubscribeEvents must run before any of this, and
 * UnsubscribeEvents detaches the same handlers.
 */
using System.Windows.Forms;
using System.Threading;
using MouseUpdater.Bootloader;
using MouseUpdater.DeviceDll;

namespace MouseUpdater
{
    class DeviceUpdater
    {
        //Mamba device
        protected Dll_interface device;
        //Bootloader device
        private BL_Base BLDevice;

        /// <summary>
        /// Receives every event this class raises, and its current state decides how device notices
        /// and bootloader-ready events are handled.
        /// </summary>
        private StateHandler stateHandler;
        
        /// <summary>
        /// Both pairs are read once in the constructor and are what device notices are compared
        /// against.
        /// </summary>
        private Common.VidPid DeviceVidPid;
        private Common.VidPid BLVidPid;

        /// <summary>
        /// Stays 0 until WaitForDriver reads a nonzero version, or until the firmware is found to
        /// match dbCheckVersion.
        /// </summary>
        public double dbFirmwareVersion = 0;
        /// <summary>
        /// Target firmware version: a nonzero device version equal to it means no update is needed.
        /// </summary>
        private double dbCheckVersion = 0;

        /// <summary>
        /// Cleared only when the firmware is found to be current.
        /// </summary>
        public bool bUpdatedRequired = true;

        /// <summary>
        /// Upper bound of the progress loop in OnUpdateButton: with 0.01 steps from 0, that is
        /// roughly 111 progress calls of 100 ms each, about 11 seconds.
        /// </summary>
        private float MAX_SIM_COUNT = 1.1f;

        public DeviceUpdater(ref StateHandler rStateHandler, ref Dll_interface rUpdateDevice, ref BL_Base rBLDevice, double dbUpdateVersion)
        {
            // Sets this thread's UI culture to the application's culture so any localized
            // resources it loads match.
            Thread.CurrentThread.CurrentUICulture = CLocalization.getInstance().getCulture();

            this.device = rUpdateDevice;
            this.BLDevice = rBLDevice;

            // Both devices' VID and PID are read here, so both objects must be usable when the
            // updater is built.
            DeviceVidPid = new Common.VidPid(device.GetVid(), device.GetPid());
            BLVidPid = new Common.VidPid(BLDevice.VID, BLDevice.PID);

            this.stateHandler = rStateHandler;
            this.dbCheckVersion = dbUpdateVersion;
        }

        public void SubscribeEvents(ref DeviceListener rDeviceListener)
        {
            // C# events keep every subscription, so calling this twice without unsubscribing would
            // run each handler twice per event.
            stateHandler.RaiseUpdaterEvent += HandleUpdaterEvent;
            rDeviceListener.RaiseDeviceEvent += HandleDeviceListenerEvent;
            BLDevice.SubscribeEvents();
        }

        public void UnsubscribeEvents(ref DeviceListener rDeviceListener)
        {
            stateHandler.RaiseUpdaterEvent -= HandleUpdaterEvent;
            rDeviceListener.RaiseDeviceEvent -= HandleDeviceListenerEvent;
            BLDevice.UnsubscribeEvents();
        }

        public Common.VidPid GetDeviceVidPid()
        {
            return DeviceVidPid;
        }

        public Common.VidPid GetBLVidPid()
        {
            return BLVidPid;
        }

        private void HandleUpdaterEvent(object sender, UpdaterEvent e)
        {
            switch (e.Get())
            {
                case eEvent.EVENT_STARTED: OnUpdaterStarted(); break;
                case eEvent.EVENT_UPDATE_BUTTON: OnUpdateButton(); break;
                case eEvent.EVENT_BOOTLOADER_READY: OnBootloaderReady(); break;
            }
        }

        private void HandleDeviceListenerEvent(object sender, DeviceListenerEvent e)
        {
            // Bootloader arrivals and removals are passed on in every state; only device notices
            // are filtered by state.
            if (e.GetVidPid() == BLVidPid)
            {
                //Bootloader VID&PID
                stateHandler.DoEvent(e.Connected() ? eEvent.EVENT_BOOTLOADER_DETECT : eEvent.EVENT_BOOTLOADER_REMOVE);

            }
            else if (e.GetVidPid() == DeviceVidPid)
            {
                //Device VID&PID
                if (!e.Connected())
                {
                    // Entering the bootloader makes the mouse stop answering as a mouse, so a
                    // removal during the bootloader wait is not reported as a device removal.
                    if (stateHandler.GetState() != eState.STATE_WAITING_BOOTLOADER)
                    {
                        stateHandler.DoEvent(eEvent.EVENT_DEVICE_REMOVE);
                    }
                }
                else
                {
                    // An arrival while an update or bootloader switch is in progress is ignored,
                    // so it cannot restart the device-start sequence in the middle of an update.
                    if (stateHandler.GetState() != eState.STATE_DOWNLOADING &&
                        stateHandler.GetState() != eState.STATE_PROCESSING_DATA &&
                        stateHandler.GetState() != eState.STATE_ERASING_FLASH &&
                        stateHandler.GetState() != eState.STATE_WAITING_DRIVER &&
                        stateHandler.GetState() != eState.STATE_WAITING_BOOTLOADER)
                    {
                        stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_START);
                        stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
                    }
                }
            }
        }

        /// <summary>
        /// Polls GetVersion every 100 ms while pumping UI messages, until it reads a nonzero
        /// version, the app is exiting, or the poll limit is reached.
        /// </summary>
        private void WaitForDriver()
        {
            stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_START);

            int j = 0;
            double version = device.GetVersion();

            while (version == 0)
            {
                version = device.GetVersion();

                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                j++;
                // 1800 polls of at least 100 ms each give a wait of about 3 minutes.
                if (j == 1800 || Common.bExiting) break;
            }

            // A zero here means a timeout or an exit, and both are reported as a failed update.
            if (version == 0)
            {
                stateHandler.DoEvent(eEvent.EVENT_UPDATE_FAILED);
                return;
            }

            dbFirmwareVersion = version;

            stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
        }

        /// <summary>
        /// Reads the version once first: a nonzero version that differs from the target gets the
        /// first EnterICP, and an equal one means the firmware is current. A zero version is
        /// reported as a start/done pair before the switch.
        /// </summary>
        private void EnterBootloader()
        {
            CLogger.getInstance().writeLog("EnterBootloader() start", eLogLevel.LEVEL_EXCESSIVE);
            double version = device.GetVersion();

            // The first EnterICP is sent only after this pause.
            System.Threading.Thread.Sleep(500);

            if (version != 0)
            {
                if (version != dbCheckVersion)
                {
                    CLogger.getInstance().writeLog("Entering Bootloader......", eLogLevel.LEVEL_EXCESSIVE);
                    device.EnterICP();
                    System.Threading.Thread.Sleep(500);
                }
                else
                {
                    goto UPDATE_DONT_REQUIRED;
                }
            }
            else
            {
                stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_START);
                stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
            }

            // Repeats EnterICP, for up to 20 tries, until GetVersion returns 0, meaning the mouse
            // no longer answers as a mouse. If the version is already 0, the loop is skipped and the
            // switch counts as done.
            int i = 0;
            stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_SWITCH_START);
            // Each pass waits 200 ms, plus another 200 ms when EnterICP is sent, so 20 passes take
            // at least about 4 to 8 seconds.
            while (version != 0)
            {
                version = device.GetVersion();
                System.Threading.Thread.Sleep(200);

                if (version != 0)
                {
                    if (version != dbCheckVersion)
                    {
                        device.EnterICP();
                        System.Threading.Thread.Sleep(200);
                    }
                    else
                    {
                        // If the mouse reports the target version partway through, the switch
                        // stops and the firmware is treated as current.
                        goto UPDATE_DONT_REQUIRED;
                    }
                }

                Application.DoEvents();
                i++;
                // The switch fails after 20 tries.
                if (i == 20 && version != 0)
                {
                    CLogger.getInstance().writeLog("Enter Bootloader - FAILED", eLogLevel.LEVEL_ERROR);
                    break;
                }
                if (Common.bExiting) break;
            }

            // Version 0 here means the mouse stopped answering, which is taken as a finished
            // switch.
            if (version == 0)
            {
                stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_SWITCH_DONE);
            }
            else
            {
                stateHandler.DoEvent(eEvent.EVENT_UPDATE_FAILED);
            }
            return;

            // Shared exit for both version checks above; it records the target as the firmware
            // version.
            UPDATE_DONT_REQUIRED:
            {
                dbFirmwareVersion = dbCheckVersion;
                bUpdatedRequired = false;
                stateHandler.DoEvent(eEvent.EVENT_FW_IS_CURRENT);
            }
        }

        /// <summary>
        /// Only a mouse found as a device raises events here; a connected bootloader or no device
        /// is only logged.
        /// </summary>
        private void OnUpdaterStarted()
        {
            if (device.GetDevice() == true)
            {
                CLogger.getInstance().writeLog("Mamba Mouse detected(OnUpdaterStarted)", eLogLevel.LEVEL_EXCESSIVE);
                stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_START);
                stateHandler.DoEvent(eEvent.EVENT_DEVICE_START_DONE);
            }
            else if (BLDevice.IsConnected() == true)
            {
                CLogger.getInstance().writeLog("Bootloader detected(OnUpdaterStarted)", eLogLevel.LEVEL_EXCESSIVE);
            }
            else
            {
                CLogger.getInstance().writeLog("No Mamba Mouse detected(OnUpdaterStarted)", eLogLevel.LEVEL_EXCESSIVE);
            }
        }

        /// <summary>
        /// The same bootloader-ready event starts the update while the switch is pending and counts
        /// as an arrival while waiting for the device; any other state ignores it.
        /// </summary>
        private void OnBootloaderReady()
        {
            if (stateHandler.GetState() == eState.STATE_WAITING_BOOTLOADER)
            {
                stateHandler.DoEvent(eEvent.EVENT_UPDATE_STARTED);
            }
            else if (stateHandler.GetState() == eState.STATE_WAITING_DEVICE)
            {
                stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_ARRIVAL);
            }
        }

        private void OnUpdateButton()
        {
            // An already connected bootloader skips every version check.
            if (BLDevice.IsConnected() == true)
            {
                stateHandler.DoEvent(eEvent.EVENT_UPDATE_STARTED);
                return;
            }
            else
            {
                // This PID takes the bootloader switch path at once; other PIDs take it only for
                // older firmware.
                if (DeviceVidPid.GetPid() == "000A") //switch to Bootloader
                {
                    EnterBootloader();
                    return;
                }
                else
                {
                    // The version is read before the 500 ms pause, so the decision below uses the
                    // value from before the pause.
                    double version = device.GetVersion();
                    System.Threading.Thread.Sleep(500);

                    if (version != 0)
                    {
                        if (version != dbCheckVersion)
                        {
                            EnterBootloader();
                        }
                        else
                        {
                            goto UPDATE_DONT_REQUIRED;
                        }
                    }
                    else
                    {
                        // A zero version reports a download and finish without sending anything to
                        // the device.
                        stateHandler.DoEvent(eEvent.EVENT_DOWNLOAD_DATA_START);
                        // i rises from 0 in 0.01 steps until it passes MAX_SIM_COUNT, so progress
                        // goes a little past 1.0.
                        for (float i = 0; i <= MAX_SIM_COUNT; i += 0.01f)
                        {
                            stateHandler.DoProgress(i);
                            System.Threading.Thread.Sleep(100);
                        }
                        stateHandler.DoEvent(eEvent.EVENT_UPDATE_FINISHED);
                    }
                }
            }
            return;

            // Same outcome as the label in EnterBootloader, reached when the first version read
            // already matches the target.
            UPDATE_DONT_REQUIRED:
            {
                dbFirmwareVersion = dbCheckVersion;
                bUpdatedRequired = false;
                stateHandler.DoEvent(eEvent.EVENT_FW_IS_CURRENT);
            }
        }
    }
}
