/*
 * Replaces device firmware by driving a USB bootloader through WinUSB control transfers.
 * State-handler events call Init, DeInit and DoUpdate. An update erases flash page by page, turns
 * the firmware's S1 records into blocks of up to 8 bytes stored in txtStep, then sends each block
 * and polls a status byte until it is acknowledged. Every step reports progress, plus start, end
 * or failure events, through stateHandler. ProcessFwData must run before fnProgramar, which
 * consumes txtStep, and both erasing and writing need bConnected, which only a successful
 * openDevice sets.
 */
using System;

namespace MouseUpdater.Bootloader
{
    internal class BL_FSWinUsb : BL_Base
    {
        /// <summary>
        /// Vendor request codes placed in the setup packet's Request byte; after a delete or write
        /// request, statusCmd is read back until it returns 0x01.
        /// </summary>
        private const byte deleteCmd = 0x82;
        private const byte writeCmd = 0x81;
        private const byte statusCmd = 0x8F;
        private const byte verifyCmd = 0x87;

        // FIELDS //
        private string txtStep;
        private int lineag;
        /// <summary>
        /// Set only by Init after openDevice succeeds, and cleared by DeInit; EraseFlash and
        /// fnProgramar return false while it is clear, and Init skips reopening while it is set.
        /// </summary>
        private bool bConnected;
        /// <summary>
        /// Filled by openDevice; in this class only sWinusb_ep0.PipeId is read, to set its timeout
        /// policy.
        /// </summary>
        private FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION sWinusb_ep0;
        private FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION sWinusb_ep1;
        private FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION sWinusb_ep2;
        private FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION sWinusb_ep3;

        /// <summary>
        /// Returns a fixed hex string; the setter discards any assigned value, as PID's setter
        /// does.
        /// </summary>
        public override string VID 
        {
            get
            {
                return "15A2";
            }
            set
            {
            }
        }

        public override string PID 
        {
            get
            {
                return "0035";
            }
            set
            {
            }
        }

        public BL_FSWinUsb(ref StateHandler rStateHandler, ref MouseUpdater.DeviceDll.Dll_interface rDevice) : base(ref rStateHandler, ref rDevice)
        {
            // Starts released and disconnected, so the first Init performs a full openDevice.
            FslWinusb.FslWinusb.usb_Free();
            bConnected = false;
        }


        protected override void HandleUpdaterEvent(object sender, UpdaterEvent e)
        {
            // Calling Init repeatedly does no harm because it reopens only while disconnected.
            // DoUpdate runs to completion inside this handler, so whoever raised the event waits
            // through the whole erase and download.
            switch (e.Get())
            {
                case eEvent.EVENT_STARTED:
                    {
                        Init();
                    }
                    break;
                case eEvent.EVENT_BOOTLOADER_DETECT:
                    {
                        // A detect event is acted on only while waiting for a bootloader or a
                        // device and is ignored in any other state.
                        if (stateHandler.GetState() == eState.STATE_WAITING_BOOTLOADER || stateHandler.GetState() == eState.STATE_WAITING_DEVICE)
                        {
                            Init();
                        }
                    }
                    break;
                case eEvent.EVENT_BOOTLOADER_SWITCH_DONE:
                    {
                        Init();
                    }
                    break;

                case eEvent.EVENT_BOOTLOADER_REMOVE:
                    {
                        DeInit();
                    }
                    break;

                case eEvent.EVENT_UPDATE_STARTED:
                    {
                        DoUpdate();
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }

        public override bool Init()
        {
            // The short-circuit keeps openDevice from running while connected, so
            // EVENT_BOOTLOADER_READY is raised once per successful open.
            if (!bConnected && openDevice())
            {
                bConnected = true;
                stateHandler.DoEvent(eEvent.EVENT_BOOTLOADER_READY);
            }
            return bConnected;
        }

        public override void DeInit()
        {
            FslWinusb.FslWinusb.usb_Free();
            bConnected = false;
        }

        /// <summary>
        /// Erase, parse and write must run in that order, because the parse builds the txtStep that
        /// the write consumes. A failed erase or write raises EVENT_UPDATE_FAILED. A failed erase
        /// and a completed write both call DeInit, so IsConnected is false afterwards in those two
        /// cases.
        /// </summary>
        public override bool DoUpdate()
        {
            bool bRet = false;

            bRet = EraseFlash();
            if (bRet)
            {
                ProcessFwData();
                bRet = fnProgramar(writeCmd);
                if (bRet)
                {
                    stateHandler.DoEvent(eEvent.EVENT_UPDATE_FINISHED);
                    return true;
                }
            }

            stateHandler.DoEvent(eEvent.EVENT_UPDATE_FAILED);
            return bRet;
        }

        private bool EraseFlash()
        {
            // Returns false without raising any event, which leaves DoUpdate to report
            // EVENT_UPDATE_FAILED.
            if(!bConnected)
            {
                return false;
            }
            CLogger.getInstance().writeLog("BtnEraseFlash start");
            return fnEraseFlash();
        }

        public override bool IsConnected()
        {
            return bConnected;
        }

        /// <summary>
        /// Sends a vendor IN request for length bytes into data; callers then check data[0].
        /// Returns the library call's success flag.
        /// </summary>
        private bool fnWinusb_ControlIn(byte cmd, ushort value, ushort index, ushort length, byte[] data)
        {
            FslWinusb.FslWinusb.WINUSB_SETUP_PACKET mySetupPacket;
            uint length_transferred = 0;
            mySetupPacket.RequestType = 0xC0;      // IN | Vendor | Device
            mySetupPacket.Request     = cmd;
            mySetupPacket.Index       = index;
            mySetupPacket.Length      = length;
            mySetupPacket.Value       = value;
            return FslWinusb.FslWinusb.usb_ControlTransfer(mySetupPacket, ref data, length, ref length_transferred);
        }
        /// <summary>
        /// Vendor OUT request in which value and index carry the command's addresses; the erase
        /// passes length 0, so it sends no payload bytes.
        /// </summary>
        private bool fnWinusb_ControlOut(byte cmd, ushort value, ushort index, ushort length, byte[] data)
        {
            FslWinusb.FslWinusb.WINUSB_SETUP_PACKET mySetupPacket;
            uint length_transferred = 0;
            mySetupPacket.RequestType = 0x40;      // OUT| Vendor | Device
            mySetupPacket.Request     = cmd;
            mySetupPacket.Index       = index;
            mySetupPacket.Length      = length;
            mySetupPacket.Value       = value;
            return FslWinusb.FslWinusb.usb_ControlTransfer(mySetupPacket, ref data, length, ref length_transferred);
        }
        private bool fnWinusb_QueryPipe(byte AlternateInterfaceNumber, byte PipeIndex, ref FslWinusb.FslWinusb.WINUSB_PIPE_INFORMATION PipeInformation)
        {
            return FslWinusb.FslWinusb.usb_QueryPipe(AlternateInterfaceNumber, PipeIndex, ref PipeInformation);
        }

        /// <summary>
        /// Returns true only when the device opens by its interface GUID and the timeout policy is
        /// set on pipe 0. The four pipe queries' results are not checked. A failed policy call
        /// returns false without calling usb_Free.
        /// </summary>
        private bool openDevice()
        {
            uint PIPE_TRANSFER_TIMEOUT = 3;
            CLogger.getInstance().writeLog("openDevice : Stage0");
            {
                FslWinusb.FslWinusb.GUID_APP INTERFACE_CLASS_GUID;
                unchecked
                {
                    INTERFACE_CLASS_GUID.DataA = (int)0xA54E04AD;
                }
                INTERFACE_CLASS_GUID.DataB = 0xE06A;
                INTERFACE_CLASS_GUID.DataC = 0x4A03;
                INTERFACE_CLASS_GUID.Data0 = 0x95;
                INTERFACE_CLASS_GUID.Data1 = 0xBB;
                INTERFACE_CLASS_GUID.Data2 = 0x25;
                INTERFACE_CLASS_GUID.Data3 = 0xAA;
                INTERFACE_CLASS_GUID.Data4 = 0xCC;
                INTERFACE_CLASS_GUID.Data5 = 0x4E;
                INTERFACE_CLASS_GUID.Data6 = 0x6C;
                INTERFACE_CLASS_GUID.Data7 = 0xCA;

                if (FslWinusb.FslWinusb.usb_open_device(INTERFACE_CLASS_GUID))
                {
                    CLogger.getInstance().writeLog("openDevice : Stage1 - success");
                    fnWinusb_QueryPipe(0, 0, ref sWinusb_ep0);
                    fnWinusb_QueryPipe(0, 1, ref sWinusb_ep1);
                    fnWinusb_QueryPipe(0, 2, ref sWinusb_ep2);
                    fnWinusb_QueryPipe(0, 3, ref sWinusb_ep3);

                    uint value = 1000;

                    if (FslWinusb.FslWinusb.usb_SetPipePolicy(sWinusb_ep0.PipeId, PIPE_TRANSFER_TIMEOUT, 4, out value))
                    {
                        CLogger.getInstance().writeLog("openDevice : Stage2 - success");
                        return true;
                    }
                    else
                    {
                        CLogger.getInstance().writeLog("openDevice : Stage2 - FAIL", eLogLevel.LEVEL_ERROR);
                    }
                }
                else
                {
                    CLogger.getInstance().writeLog("openDevice : usb_open_device FAILED", eLogLevel.LEVEL_ERROR);
                }
            }
            return false;
        }


        private bool fnEraseFlash()
        {

            stateHandler.DoEvent(eEvent.EVENT_ERASE_FLASH_START);
            CLogger.getInstance().writeLog("Erasing flash (fnEraseFlash)");
            ushort low, length;
            bool bAcked;
            int iTries = 0;
            bool bRetIn; 
            ushort Addr;
            // Erases 512-byte pages from 4096 up to 64000; the progress runs from 0 at the first
            // page to 1.0 at the last.
            ushort addr_end = 64000;
            ushort addr_start = 4096;
            float divisor = (1.0f / (addr_end - addr_start));
            // With a step of 512, the last Addr is exactly 64000, giving 118 pages; the next step,
            // 64512, ends the loop while still inside ushort range.
            for (Addr = addr_start; Addr <= addr_end; Addr += 512)
            {
                CLogger.getInstance().writeLog("Erasing flash...");
                float progress = (Addr - addr_start) * divisor;
                stateHandler.DoProgress(progress);

                low = Addr;
                // length holds the page's last address, Addr + 511, and is sent as the setup
                // Value, with the start address as the Index.
                length = (ushort)(Addr + (512 - 1));


                // The deletes for these two pages start later, covering only 4272–4607 and
                // 6496–6655.
                if (low == 4096)
                    low = 4272;
                if (low == 6144)
                    low = 6496;

                // Addr 63488 is the only page start in this range, so that one page is never sent
                // a delete.
                if (low >= 63488 && low <= 63999)
                    ;
                else
                {
                    bAcked = false;
                    iTries = 0;
                    byte[] data = new byte[8];
                    int j = 0;
                    // Each page gets up to 3 delete requests; after each accepted request, the
                    // status byte is polled up to 20 times for 0x01.
                    while (!bAcked && iTries < 3)
                    {
                        if (fnWinusb_ControlOut(deleteCmd, length, low, 0, data))
                        {
                            for (j = 0; j < 20 && !bAcked; j++)
                            {
                                bRetIn = fnWinusb_ControlIn(statusCmd, 0, 0, 1, data);
                                if (bRetIn && data[0] == 0x01)
                                {
                                    bAcked = true;
                                    j = 0;
                                }
                            }
                        }
                        ++iTries;
                    }
                    if (!bAcked)
                    {
                        // Stops at the first page that fails all 3 tries; the erase does not
                        // continue past a failed page.
                        break;
                    }
                }
            }
            // Addr is past addr_end only when every page was acknowledged.
            if (Addr > addr_end) // erase finished
            {
                CLogger.getInstance().writeLog("Erase finished (fnEraseFlash)");
                stateHandler.DoEvent(eEvent.EVENT_ERASE_FLASH_DONE);
            }
            else
            {
                CLogger.getInstance().writeLog("Erase Fail(fnEraseFlash)", eLogLevel.LEVEL_ERROR);
                stateHandler.DoEvent(eEvent.EVENT_ERASE_FLASH_FAIL);
                // Releases the device on failure, so any further erase or write needs a new Init.
                DeInit();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clamps instead of throwing when the start or length runs past the end: Mid("S113", 2,
        /// 10) gives "13", and Mid("AB", 5, 2) gives "".
        /// </summary>
        private static string Mid(string sSource, int iStart, int iLength)
        {
            int start = iStart > sSource.Length ? sSource.Length : iStart;
            return sSource.Substring(start, start + iLength > sSource.Length ? sSource.Length - start : iLength);
        }

        /// <summary>
        /// Builds txtStep from every S1 record, skipping null lines and all other record types.
        /// Each block is written as a hex size, start address and end address, followed by the data
        /// hex and a space.
        /// </summary>
        private void ProcessFwData()
        {  
            uint dwLine;
            uint dwLines = device.GetFwNumLines();
            float divisor = 1.0f / dwLines;

            // With no lines, it returns before clearing txtStep or raising
            // EVENT_PROCESS_DATA_START.
            if (dwLines == 0)
            {
                return;
            }
            string line;
            int j = 0;
            txtStep = "";

            stateHandler.DoEvent(eEvent.EVENT_PROCESS_DATA_START);
            for (dwLine = 0; dwLine < dwLines; dwLine++)
            {
                // Set progress
                stateHandler.DoProgress(dwLine * divisor);
           
                line = device.GetFwLine(dwLine);
                if (line == null)
                    continue;

                if (Mid(line, 0, 2) != "S1")
                    continue;

                int bytes1, bytes2, addr, addrEnd;
                // Characters 4–7 are the record's 16-bit load address: "1000" gives a = 4096.
                bytes1 = Convert.ToInt32(Mid(line, 4, 2), 16);
                bytes2 = Convert.ToInt32(Mid(line, 6, 2), 16);
                int a = ((bytes1 * 256) + bytes2);
                Convert.ToInt32(Mid(line, 2, 2), 16);
                int ext_addr = a;
                // Skips the type, count and address (8 characters) and drops the 2-digit checksum;
                // a line S1 13 1000 plus 16 data bytes plus checksum is 42 characters, leaving 32
                // data digits.
                string dataStr = Mid(line, 8, line.Length - 10);
                string data = "";
                int cont1 = 0;
                // ext_addr advances by one for each byte, so after n bytes it is one past the last
                // byte's address, while a stays at the current block's start.
                while (dataStr.Length > 0)
                {
                    data += Mid(dataStr, 0, 2);
                    dataStr = Mid(dataStr, 2, dataStr.Length);
                    ext_addr++;
                    cont1++;

                    // A full block: with a = 0x1000 and ext_addr = 0x1008, the header is 08 10 00
                    // 10 07 (size, start, end = ext_addr − 1), and the next block begins 08 10 08
                    // 10 0F.
                    if (cont1 >= 8)
                    {
                        bytes1 = (a / 256);
                        bytes2 = (a % 256);
                        addr = (ext_addr - 1) / 256;
                        addrEnd = (ext_addr - 1) % 256;

                        txtStep += (cont1.ToString("X2"));
                        txtStep += (bytes1.ToString("X2"));
                        txtStep += (bytes2.ToString("X2"));
                        txtStep += (addr.ToString("X2"));
                        txtStep += (addrEnd.ToString("X2"));
                        // Upper-casing happens before the data is appended, so the data hex keeps
                        // whatever case it had in the record.
                        txtStep = txtStep.ToUpper();
                        txtStep += data + " ";
                        a = ext_addr;
                        cont1 = 0;
                        j++;
                        data = "";
                    }
                }
                // Flushes a partial block so that a record whose byte count is not a multiple of 8
                // still sends its last bytes; no block spans two records.
                if (cont1 > 0)
                {
                    bytes1 = (a / 256);
                    bytes2 = (a % 256);
                    addr = (ext_addr - 1) / 256;
                    addrEnd = (ext_addr - 1) % 256;

                    txtStep += (cont1.ToString("X2"));
                    txtStep += (bytes1.ToString("X2"));
                    txtStep += (bytes2.ToString("X2"));
                    txtStep += (addr.ToString("X2"));
                    txtStep += (addrEnd.ToString("X2"));
                    txtStep = txtStep.ToUpper();
                    txtStep += data + " ";
                    a = ext_addr;
                    j++;
                }
                lineag = j + 1;
            }
            lineag = j;
            stateHandler.DoEvent(eEvent.EVENT_PROCESS_DATA_END);
        }

        /// <summary>
        /// Sends each txtStep block with cmd, using its start address as the Value, its end address
        /// as the Index and its size as the length, then waits for a 0x01 status. Returns true and
        /// calls DeInit only when txtStep is used up and the last block is acknowledged; any block
        /// still unacknowledged after 3 tries returns false.
        /// </summary>
        private bool fnProgramar(byte cmd)
        {
            if (!bConnected)
            {
                return false;
            }
            int low, high;
            uint size;
            byte[] data = new byte[8];
            byte[] status = new byte[1];
            string bufflng;
            int find = 0;
            bool bRetOut;
            bool bAcked = false;
            int iTries = 0;
            int iProg = 0;
            ushort addr_end = 64512;
            ushort addr_start = 6496;
            float divisor = 1.0f / (addr_end - addr_start);

            stateHandler.DoEvent(eEvent.EVENT_DOWNLOAD_DATA_START);
            while (txtStep.Length > 2)
            {
                // Every block that ProcessFwData writes ends with a space, so find marks the end
                // of the next block.
                find = txtStep.IndexOf(" ");
                bufflng = "";
                if (find != 0)
                {
                    bufflng = Mid(txtStep, 0, find);
                    txtStep = Mid(txtStep, find + 1, txtStep.Length);
                }
                // Header fields: 2 hex digits of size, then 4 digits each for the start (low) and
                // end (high) addresses, as built by ProcessFwData.
                size = Convert.ToUInt32(Mid(bufflng, 0, 2), 16);
                low = (Convert.ToInt32(Mid(bufflng, 2, 2), 16)*256);
                low = low + Convert.ToInt32(Mid(bufflng, 4, 2), 16);
                high = (Convert.ToInt32(Mid(bufflng, 6, 2), 16)*256);
                high = high + Convert.ToInt32(Mid(bufflng, 8, 2), 16);

                float progress = (low - addr_start) * divisor;
                stateHandler.DoProgress(progress);

                // Blocks that start in the same range as the page fnEraseFlash never deletes are
                // skipped without being sent.
                if (low >= 63488 && low <= 63999)
                    ;
                else
                {
                    // data is reset to 0xFF for each block so bytes from a longer earlier block
                    // never carry over; size never exceeds 8 because ProcessFwData cuts blocks at
                    // 8 bytes.
                    for (int jh = 0; jh < 8; jh++)
                    {
                        data[jh] = 0xFF;
                    }
                    for (byte j = 0; j < size; j++)
                    {

                        string k = Mid(bufflng, ((j * 2) + 10), 2);
                        if (k != "")
                            data[j] = byte.Parse(k, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    bAcked = false;
                    iTries = 0;

                    while (!bAcked)
                    {
                        if (iTries >= 3)
                        {
                            break;
                        }
                        if (size < 8)
                        {
                            bRetOut = true;
                        }
                        // control to not write on reset addr
                        if ((cmd == writeCmd || cmd == verifyCmd) && high >= 64512)
                        {
                            // A block ending at 64512 or above ends the whole download as a
                            // success: clearing txtStep lets the checks below see it used up and
                            // acknowledged.
                            bAcked = true;
                            txtStep = "";
                            iProg = lineag;
                            break;
                        }
                        // After an accepted request, the status byte is polled up to 20 times, and
                        // only a 0x01 reply marks the block acknowledged.
                        if (fnWinusb_ControlOut(cmd, (ushort)low, (ushort)high, (ushort)size, data))
                        {
                            for (int j = 0; j < 20 && !bAcked; j++)
                            {
                                bRetOut = fnWinusb_ControlIn(statusCmd, 0, 0, 1, status);
                                if (bRetOut && status[0] == 0x01)
                                {
                                    bAcked = true;
                                    j = 0;
                                }
                            }
                        }
                        else
                        {
                            bRetOut = false;
                        }
                        iTries++;
                        if (iTries >= 2)
                        {
                            bRetOut = true;
                        }
                    }
                    if (iTries < 3)
                    {
                        iProg++;
                    }
                    // A block left unacknowledged fails the download.
                    if (!bAcked)
                    {
                        return false;
                    }
                    // Ends the loop when the last block is acknowledged.
                    if (txtStep.Length < 2)
                    {
                        if (bAcked)
                        {
                            break;
                        }
                    }
                }
            }
            // The download is complete when every block is used up and the last one acknowledged.
            if (txtStep.Length < 2)
            {
                if (bAcked)
                {
                    stateHandler.DoEvent(eEvent.EVENT_DOWNLOAD_DATA_END);
                    CLogger.getInstance().writeLog("Download completed");
                    DeInit();
                    return true;
                }
            }

            
            return false;
        }

        /// <summary>
        /// Rebuilds txtStep because fnProgramar consumes it, then sends the same blocks with
        /// verifyCmd; returns fnProgramar's result without raising update finished or failed
        /// events.
        /// </summary>
        private bool DoVerify()
        {
            CLogger.getInstance().writeLog("BtnVerify start");
            CLogger.getInstance().writeLog("Reading Firmware (Verify)");

            ProcessFwData();

            CLogger.getInstance().writeLog("Downloading Firmware (Verify)");
            bool bRet = false;

            if (fnProgramar(verifyCmd))
            {
                CLogger.getInstance().writeLog("Downloading Completed (Verify)");
                bRet = true;
            }
            else
            {
                CLogger.getInstance().writeLog("Download Fail (Verify)", eLogLevel.LEVEL_ERROR);
                bRet = false;
            }

            return bRet;
        }
    }
}
