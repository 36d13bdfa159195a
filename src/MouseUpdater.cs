/*
 * Updates firmware on a USB device and manages a companion tray program around the update. Globals
 * closes the IxtelinTray program through its window after saving its executable path, and can
 * later relaunch it from that path. CChecksum asks the device for its stored checksum over vendor
 * control transfers. When the device reports zero, ProcesaArchivo turns the S1 records in
 * frmLinaMouseUpdater.Data into a queue of frames of up to 8 bytes in the static txtpaso string.
 * fnProgramar then sends the frames one by one with acknowledgement polling, and the device
 * checksum is compared with the one summed from the file. A CChecksum must be constructed before
 * programming, because the constructor finds the progress bar that fnProgramar updates.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.IO;
using CyUSB;
using System.Globalization;
using System.Windows.Forms;

namespace MouseUpdater
{
    public class Globals
    {
        const int WM_USER = 0x0400;
        /// <summary>
        /// WM_USER starts the Windows range for application-defined messages, so this is 0x412;
        /// KnockOutSystray sends it and then waits for the tray window to disappear.
        /// </summary>
        const int WM_RULING_SYSTRAY_NOBBLE = WM_USER + 18;

        /// <summary>
        /// Path of the first running IxtelinTray process, filled by KnockOutSystray; while it stays
        /// empty, ReviveSystray does nothing.
        /// </summary>
        static string sysTrayPath = "";

        [DllImport("USER32.DLL")] public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("USER32.DLL", SetLastError = true)] public static extern int SendNotifyMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);
        [DllImport("PSAPI.DLL", CharSet = CharSet.Auto)] public static extern int GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder path, int pathLen);
        [DllImport("SHELL32.DLL", CharSet = CharSet.Auto)] public static extern IntPtr ShellExecute(IntPtr hWnd, string operation, string file, string parameters, string directory, int nShowCmd);

        /// <summary>
        /// Saves the tray program's path before stopping it so ReviveSystray can restart it later.
        /// The path is read whether or not the window exists, from the first process of that name
        /// only, into a 256-character buffer.
        /// </summary>
        public static void KnockOutSystray()
        {
            IntPtr taskbarWin = FindWindow("Ixtelin_Tray", "Ixtelin Tray");
            Process[] processes = Process.GetProcessesByName("IxtelinTray");
            if (processes.Length > 0)
            {
                StringBuilder path = new StringBuilder(256);

                // A null module handle asks for the path of the process's main executable.
                GetModuleFileNameEx(processes[0].Handle, IntPtr.Zero, path, path.Capacity);

                sysTrayPath = path.ToString();
            }

            if (taskbarWin != IntPtr.Zero)
            {
                int count = 0;
                // Asks the tray window to close and polls for it to vanish, up to 11 tries 500 ms
                // apart. Any IxtelinTray processes still running are then killed. This happens only
                // when the window was found.
                SendNotifyMessage(taskbarWin, WM_RULING_SYSTRAY_NOBBLE, 0, IntPtr.Zero);

                while (count++ <= 10)
                {
                    taskbarWin = FindWindow("Ixtelin_Tray", "Ixtelin Tray");

                    if (taskbarWin == IntPtr.Zero)
                        break;
                    Thread.Sleep(500);
                }

                // Queried again after the wait, so only processes still alive after up to 5.5 s of
                // polling are killed.
                processes = Process.GetProcessesByName("IxtelinTray");
                foreach (Process p in processes) p.Kill();
            }
        }

        /// <summary>
        /// Restarts the tray only when its window is absent and an earlier KnockOutSystray saved a
        /// path. The program gets the argument "0", its own folder as working directory and show
        /// command 0 (SW_HIDE).
        /// </summary>
        public static void ReviveSystray()
        {
            IntPtr taskbarWin = FindWindow("Ixtelin_Tray", "Ixtelin Tray");

            if (taskbarWin == IntPtr.Zero && sysTrayPath.Length > 0) // Revive it
            {
                string path = Path.GetDirectoryName(sysTrayPath);

                ShellExecute(IntPtr.Zero, "open", sysTrayPath, "0", path, 0);

                // Gives the relaunched program a second to start; whether it started is not
                // checked.
                Thread.Sleep(1000);
            }

        }


    }

    /// <summary>
    /// File parsing, frame transfer and checksum checks share the static fields below, so a run
    /// must go ProcesaArchivo, then fnProgramar, then the final checksum query, as checkSum does.
    /// </summary>
    class CChecksum
    {
        private enum USBD_PIPE_TYPE
        {
            UsbdPipeTypeControl,
            UsbdPipeTypeIsochronous,
            UsbdPipeTypeBulk,
            UsbdPipeTypeInterrupt
        }

        /// <summary>
        /// Frame queue built by ProcesaArchivo and consumed from the front by fnProgramar. Each
        /// frame is LLAAAAEEEE (count, start and end address) followed by the data in hex and a
        /// space, e.g. "08100010070102030405060708 ".
        /// </summary>
        private static String txtpaso = ""; //Temporal para guarda el checksu de las
        /// <summary>
        /// Frame count of the last parse; fnProgramar copies it into its counter when it stops at
        /// the 0xFC00 boundary.
        /// </summary>
        private static int lineag = 0;              //lineas programadas.
        /// <summary>
        /// Sum of the file's data bytes in frames starting below 0xFC00; only its low 16 bits are
        /// compared with the device.
        /// </summary>
        private static int iOpenFileChecksum = 0;
        /// <summary>
        /// Set by the constructor; fnProgramar writes to it, so an instance must exist before
        /// programming.
        /// </summary>
        static SmoothProgressBar.SmoothProgressBar progressBar;


        public static string fwFile = ""; // filename
        public static int iChecksumCount = 0;
        /// <summary>
        /// Attempts per frame in fnProgramar before the frame counts as failed.
        /// </summary>
        public const int CHECKSUM_MAX_RETRY = 3;
        
        /// <summary>
        /// Matches the 8-byte USB setup packet (bmRequestType, bRequest, wValue, wIndex, wLength in
        /// order); sequential layout keeps the fields where the native library reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINUSB_SETUP_PACKET
        {
            public byte RequestType;
            public byte Request;
            public ushort Value;
            public ushort Index;
            public ushort Length;
        };




        [DllImport("FSLwinusb.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe public static extern bool usb_ControlTransfer(WINUSB_SETUP_PACKET* SetupPacket,
                                           byte[] Buffer, int BufferLength,
                                           int* LengthTransferred);






        /// <summary>
        /// 0x40 and 0xC0 are vendor requests, host-to-device and device-to-host; 0x83 is the
        /// checksum request used in both directions.
        /// </summary>
        const byte CONTROL_REQUEST = 131; //0x83;
        const byte CONTROLOUT_REQUEST_TYPE = 64; //0x40;
        const byte CONTROLIN_REQUEST_TYPE = 192; //0xC0;

        /// <summary>
        /// Largest payload per frame: ProcesaArchivo splits records at this size and fnProgramar
        /// sizes its buffer to it.
        /// </summary>
        const int WINUSB_DATA_SIZE = 8;

        /// <summary>
        /// Scans only the top level of the form's controls; if no control has that name,
        /// progressBar keeps its previous value.
        /// </summary>
        public CChecksum()
        {
            // obtenemos la instancia del progressBarMouseUpdate
            Control.ControlCollection coll = frmLinaMouseUpdater.coll;
            foreach (Control ctrl in coll)
            {
                if (ctrl.Name == "progressBarMouseUpdate")
                {
                    progressBar = (SmoothProgressBar.SmoothProgressBar)ctrl;
                }
            }

        }

        /// <summary>
        /// Always returns true; nothing is queried.
        /// </summary>
        public bool checkDeviceStatus()
        {
            return true;
        }

        /// <summary>
        /// Stores the name in fwFile and rejects only an empty string; a null name returns true.
        /// </summary>
        private bool checkFile(String filename)
        {
            fwFile = filename;

            if (fwFile == "")
                return false;

            return true;
        }

        /// <summary>
        /// Programs the device only when it reports checksum 0. Any other value, a failed query, a
        /// parse error or a programming failure returns false. After programming with command 0x87
        /// it reads the checksum again and succeeds only if it equals the low 16 bits of the file
        /// sum, e.g. a file sum of 0x12345 must match 0x2345.
        /// </summary>
        unsafe public bool checkSum(int* finalChecksum)
        {
            int checksumMCU = 0;
            bool success = false;

            success = callWinusbChecksumControl(1, &checksumMCU);



            if (success && checksumMCU == 0)
            {
                if (!ProcesaArchivo())
                    return false;

                if (!fnProgramar(0x87, true, finalChecksum))
                    return false;


                // Reads the checksum again with mode 0 once all frames have been sent.
                success = callWinusbChecksumControl(0, &checksumMCU);

                if (success && ((iOpenFileChecksum & 0x00FFFF) == checksumMCU)) return true;
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Sends the mode as wValue of a zero-length OUT request, then reads two bytes and combines
        /// them big-endian, e.g. 0x12, 0x34 gives 0x1234. The value is written even when the IN
        /// transfer fails, so callers check the return first.
        /// </summary>
        private unsafe bool callWinusbChecksumControl(int mode, int* checksumMCU)
        {
            bool success = false;

            byte[] response = new byte[WINUSB_DATA_SIZE];

            if (fnWinusb_ControlOut(CONTROL_REQUEST, mode, 0, 0, response))
            {
                success = fnWinusb_ControlIn(CONTROL_REQUEST, 0, 0, 2, response);

                *checksumMCU = response[0] * 256 + response[1];
                return success;
            }
            return false;
        }

        /// <summary>
        /// True only when the native call succeeds and exactly longitud bytes moved; with longitud
        /// 0 there is no data stage. Value and index are cut to 16 bits by the casts.
        /// </summary>
        unsafe public static bool fnWinusb_ControlOut(byte comando, int valor, int indice, int longitud, byte[] datos)
        {
            WINUSB_SETUP_PACKET m_SetupPacket;
            int lengthTransferred = 0;

            m_SetupPacket.RequestType = CONTROLOUT_REQUEST_TYPE;
            m_SetupPacket.Request = comando;
            m_SetupPacket.Index = (ushort)indice;
            m_SetupPacket.Length = (ushort)longitud;
            m_SetupPacket.Value = (ushort)valor;
            bool rv = usb_ControlTransfer(&m_SetupPacket, datos, longitud, &lengthTransferred);

            if (longitud == lengthTransferred)
            {
                if (rv)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rules as fnWinusb_ControlOut, reading longitud bytes into datos, which must be at
        /// least that long.
        /// </summary>
        unsafe public static bool fnWinusb_ControlIn(byte comando, int valor, int indice, int longitud, byte[] datos)
        {
            WINUSB_SETUP_PACKET m_SetupPacket;
            int lengthTransferred = 0;

            m_SetupPacket.RequestType = CONTROLIN_REQUEST_TYPE;
            m_SetupPacket.Request = comando;
            m_SetupPacket.Index = (ushort)indice;
            m_SetupPacket.Length = (ushort)longitud;
            m_SetupPacket.Value = (ushort)valor;
            bool rv = usb_ControlTransfer(&m_SetupPacket, datos, longitud, &lengthTransferred);

            if (longitud == lengthTransferred)
            {
                if (rv)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the txtpaso queue and iOpenFileChecksum from the S1 (16-bit address) records of
        /// the loaded file. Other record types are skipped, the last array element is never read,
        /// and a null entry ends the scan. A malformed line, such as one too short for its fields
        /// or with bad hex, is logged and returns false, leaving txtpaso partly built.
        /// </summary>
        unsafe public static bool ProcesaArchivo()
        {
            iOpenFileChecksum = 0;  // first row operation

            //linea tiene 2 caracteres mas de los que deben de haber en el archivo.
            string line;
            int lin = 0;
            int dir = 0;
            int dl, dh;
            int ph, pl;
            int longitud, posicion;
            string txtSum;
            int i = 0;
            int tramas = 0;

            txtpaso = "";

            try
            {
                for (i = 0; i < frmLinaMouseUpdater.Data.Length - 1; i++)
                {
                    line = frmLinaMouseUpdater.Data[i];
                    if (line == null)
                    {
                        break;
                    }
                    //Procesa todas las lineas con el mismo record

                    if (line.Substring(0, 2) == "S1")
                    {

                        dl = int.Parse(line.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                        dh = int.Parse(line.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                        // The address field is big-endian: "S10B1000..." gives dl=0x10, dh=0x00
                        // and dir=0x1000.
                        dir = dl * 256 + dh;
                        longitud = int.Parse(line.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                        posicion = dir;
                        // Drops the type, count and address (8 characters) and the trailing
                        // 2-character record checksum, leaving only data hex.
                        line = line.Substring(8, line.Length - 10);
                        longitud = line.Length / 2;
                        txtSum = "";
                        lin = 0;
                        while (line.Length > 0)
                        {
                            Application.DoEvents();
                            txtSum = txtSum + line.Substring(0, 2);
                            // The test uses the start address of the current frame, not each
                            // byte's own address, so a frame starting below 0xFC00 is summed fully
                            // even if it runs past it.
                            if (dir < 0xFC00)
                            {
                                iOpenFileChecksum += int.Parse(line.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            line = line.Substring(2, line.Length - 2);
                            posicion++;
                            lin++;
                            // A full frame of 8 bytes starting at 0x1000 gets the header 08 1000
                            // 1007, and the next frame starts at 0x1008.
                            if (lin >= WINUSB_DATA_SIZE)
                            {
                                dl = dir / 256;
                                dh = dir % 256;
                                ph = (posicion - 1) / 256;
                                pl = (posicion - 1) % 256;
                                txtpaso += String.Format("{0:X2}", lin);
                                txtpaso += String.Format("{0:X2}", dl);
                                txtpaso += String.Format("{0:X2}", dh);
                                txtpaso += String.Format("{0:X2}", ph);
                                txtpaso += String.Format("{0:X2}", pl);
                                txtpaso = txtpaso.ToUpper();
                                txtpaso = txtpaso + txtSum + " ";
                                dir = posicion;
                                lin = 0;
                                tramas++;
                                txtSum = "";
                            }
                        }
                        // Bytes left after the last full frame form a short frame, e.g. 3 bytes at
                        // 0x1008 give the header 031008100A.
                        if (lin > 0)
                        {
                            dl = dir / 256;
                            dh = dir % 256;
                            ph = (posicion - 1) / 256;
                            pl = (posicion - 1) % 256;
                            txtpaso += String.Format("{0:X2}", lin);
                            txtpaso += String.Format("{0:X2}", dl);
                            txtpaso += String.Format("{0:X2}", dh);
                            txtpaso += String.Format("{0:X2}", ph);
                            txtpaso += String.Format("{0:X2}", pl);
                            txtpaso = txtpaso.ToUpper();
                            txtpaso = txtpaso + txtSum + " ";
                            dir = posicion;
                            tramas++;
                        }
                        lineag = tramas + 1;
                    }
                }
                // Ends as the total frame count across all records.
                lineag = tramas;
            }
            catch (Exception e)
            {
                CLogger.getInstance().writeLog("ProcesaArchivo error: " + e.ToString(), eLogLevel.LEVEL_ERROR);
                CLogger.getInstance().writeLog("Please check S19 file.", eLogLevel.LEVEL_ERROR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends each queued frame as an OUT request with the command as bRequest, start address as
        /// wValue, end address as wIndex and the data bytes, then polls request 0x8F for a status
        /// byte of 0x01. The queue is consumed as it goes, so a second call without a new
        /// ProcesaArchivo has nothing to send.
        /// </summary>
        unsafe public static bool fnProgramar(int iComando, bool displayChecksum, int* finalChecksum)
        {
            int longitud, posicion, direccion;   // Longitud de Bytes, Posicion en el archivo, Direccion a programar
            byte[] datos = new byte[WINUSB_DATA_SIZE];
            byte[] estado = new byte[1];
            String txtTmp;
            String txtByte;
            int longIndex = 0;

            bool success;   // El comando del driver
            bool longTransferida = false;

            int i = 0, longTransferirpasada = 0;
            int iRetry = 0;

            String txtpasaString = txtpaso;

            // Incializamos la barra del progreso.
            progressBar.Maximum = txtpaso.Length;
            progressBar.Minimum = 0;
            progressBar.Value = 0;
            *finalChecksum = 0;
            // Every frame ends with a space, so once the last one is cut off the string is empty
            // and the loop stops.
            while (txtpaso.Length > 2)
            {

                //Busca un espacion, lo separa, si no encuentra un espacios (=0)
                //la longitud del texto restante, lo corta, si encuentra un espacio
                //corta al primer espacio.

                longIndex = txtpaso.IndexOf(" ");
                txtTmp = "";
                if (longIndex != 0)
                {
                    txtTmp = txtpaso.Substring(0, longIndex);
                    txtpaso = txtpaso.Substring(longIndex + 1, txtpaso.Length - longIndex - 1);
                }
                //Longitud de la trama a transferir 
                longitud = int.Parse(txtTmp.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                //Obtiene la direccion de programacion 
                direccion = int.Parse(txtTmp.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) * 256;
                direccion += int.Parse(txtTmp.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                //Obtiene la posicion en el archivo 
                posicion = int.Parse(txtTmp.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) * 256;
                posicion += int.Parse(txtTmp.Substring(8, 2), System.Globalization.NumberStyles.HexNumber);

                // Progress counts characters consumed, matching the Maximum set above.
                progressBar.Value = txtpasaString.Length - txtpaso.Length;
                Application.DoEvents();
                //Transfiere la longitud del buffer a transferir
                for (i = 0; i < WINUSB_DATA_SIZE; i++)
                {
                    // Pre-filled with 0xFF, but only the first longitud bytes are given to the
                    // transfer, so a short frame's padding is not sent.
                    datos[i] = 0xFF;
                }
                for (i = 0; i < longitud; i++)
                {
                    // Data starts after the 10-character header, two hex characters per byte.
                    txtByte = txtTmp.Substring(i * 2 + 10, 2);
                    if (txtByte != "")
                    {
                        datos[i] = byte.Parse(txtByte, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                }

                // GRABA LA TRAMA
                // Hace la grabacion de la trama

                byte comprueba = 0x8F;
                longTransferida = false;
                iRetry = 0;
                while (!longTransferida && (iRetry < CHECKSUM_MAX_RETRY))
                {
                    if (longitud < WINUSB_DATA_SIZE) { success = true; /*Si la trama es corta, queda hecha.*/ }
                    // No enviar el comando de checksum cuando el CHECKSUM es MAYOR A 0xFC00
                    if ((iComando == 0x87) && (direccion >= 0xFC00))
                    {
                        // For command 0x87, the first frame at 0xFC00 or above ends the run: the
                        // queue is cleared so it reads as finished, and that frame and all later
                        // ones are not sent, matching the bytes left out of iOpenFileChecksum.
                        longTransferida = true;
                        txtpaso = "";
                        longTransferirpasada = lineag;
                        break;
                    }

                    // Holds the start address of the last frame attempted, not a sum.
                    if(displayChecksum)
                    {
                        *finalChecksum = direccion;
                    }

                    if (fnWinusb_ControlOut((byte)iComando, direccion, posicion, longitud, datos))
                    {
                        int TimeOut;

                        // Up to 20 status reads with no delay. On acknowledgement TimeOut is reset
                        // and then incremented to 1 before the loop exits, so the timeout log
                        // below fires only when no read returned 0x01.
                        for (TimeOut = 0; (TimeOut < 20)&&!longTransferida; TimeOut++)
                        {
                            success = fnWinusb_ControlIn(comprueba, 0, 0, 1, estado);
                            if (success && estado[0] == 0x01)
                            {
                                longTransferida = true;     // Envió al microcontrolador
                                TimeOut = 0;
                            }
                        }

                        if (TimeOut >= 20)
                        {
                            CLogger.getInstance().writeLog("Checksum timeout", eLogLevel.LEVEL_EXCESSIVE);
                        }

                    }
                    else
                    {
                        //Interrumpe por Error en datos
                        success = false;
                    }
                    // A failed OUT request uses up an attempt just as an unacknowledged one does.
                    iRetry++;
                    if (iRetry >= 2) success = true;
                }

                // A frame left unacknowledged after its retries ends the programming as failed.
                if (!longTransferida)
                {
                    break;
                }
                else
                {
                    longTransferirpasada++;
                }

                // After 7251 acknowledged frames, the transfer is counted as complete.
                if (longTransferirpasada >= 7251)
                    longTransferida = true;
            }

            if (iRetry >= CHECKSUM_MAX_RETRY)
            {
                CLogger.getInstance().writeLog("Programming error.", eLogLevel.LEVEL_ERROR);
            }

            // Success needs the queue fully consumed and the last frame handled acknowledged or
            // cut off at the boundary; a failed frame leaves longTransferida false and returns
            // false.
            if (txtpaso.Length < 2)
                if (longTransferida)
                {
                    progressBar.Value = txtpasaString.Length;
                    return true;
                }

            return false;
        }
    }
}
