/*
 * Exposes dongle operations from the native DeviceDll.dll through Dll_interface. Each instance
 * method passes straight through to one P/Invoke import, with no checks, caching or state of its
 * own, so every result comes as returned by the native library.
 */
using System;
using System.Runtime.InteropServices;

namespace MouseUpdater.DeviceDll
{
    public class Dll_dongle : Dll_interface
    {
        /// <summary>
        /// These three imports use the Cdecl convention; a bool return is marshalled from a 4-byte
        /// Win32 BOOL by default.
        /// </summary>
        [DllImport("DeviceDll.dll", EntryPoint = "DongleEnterICP", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DongleEnterICP();
        [DllImport("DeviceDll.dll", EntryPoint = "GetDongleVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetDongleVersion();
        [DllImport("DeviceDll.dll", EntryPoint = "GetDongleDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDongleDevice();
        /// <summary>
        /// CharSet.Auto makes the marshaller treat these returned strings as Unicode on Windows.
        /// </summary>
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetDongleDeviceName();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetDongleProductName();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetDongleVid();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetDonglePid();

        /// <summary>
        /// Gives the count of firmware lines that GetDongleFwLine can be asked for.
        /// </summary>
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern uint GetDongleFwNumLines();

        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetDongleFwLine(uint lineNumber);

        public bool EnterICP()
        {
            return DongleEnterICP();
        }

        public double GetVersion()
        {
            return GetDongleVersion();
        }

        public bool GetDevice()
        {
            return GetDongleDevice();
        }

        public String GetDeviceName()
        {
            return GetDongleDeviceName();
        }

        public String GetProductName()
        {
            return GetDongleProductName();
        }

        public String GetVid()
        {
            return GetDongleVid();
        }

        public String GetPid()
        {
            return GetDonglePid();
        }

        public uint GetFwNumLines()
        {
            return GetDongleFwNumLines();
        }

        /// <summary>
        /// Walk the firmware by pairing this with GetFwNumLines; the native library decides whether
        /// the index starts at zero or one.
        /// </summary>
        public String GetFwLine(uint lineNumber)
        {
            return GetDongleFwLine(lineNumber);
        }

    }
}
