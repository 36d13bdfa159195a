/*
 * Implements Dll_interface for the mouse by forwarding each method to one export of DeviceDll.dll,
 * with no checks or caching of its own. Callers hold it as a Dll_interface, so the updater and
 * bootloader code work with it without naming the mouse exports.
 */
using System;
using System.Runtime.InteropServices;

namespace MouseUpdater.DeviceDll
{
    /// <summary>
    /// The mouse's exports of DeviceDll.dll, shaped like Dll_dongle.
    /// </summary>
    public class Dll_mouse : Dll_interface
    {
        /// <summary>
        /// EntryPoint names the export, so the C# name can differ from it; in the imports below
        /// that omit EntryPoint, the method name itself is the export name.
        /// </summary>
        [DllImport("DeviceDll.dll", EntryPoint = "MouseEnterICP", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool MouseEnterICP();
        [DllImport("DeviceDll.dll", EntryPoint = "GetMouseVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetMouseVersion();
        [DllImport("DeviceDll.dll", EntryPoint = "GetMouseDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetMouseDevice();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetMouseDeviceName();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetMouseProductName();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetMouseVid();
        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetMousePid();

        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern uint GetMouseFwNumLines();

        [DllImport("DeviceDll.dll", CharSet = CharSet.Auto)]
        public static extern String GetMouseFwLine(uint lineNumber);

        public bool EnterICP()
        {
            return MouseEnterICP();
        }

        /// <summary>
        /// In the tests, a mouse that reports 0.90 against an updater target of 1.00 is programmed,
        /// and one that reports 1.00 is left as it is.
        /// </summary>
        public double GetVersion()
        {
            return GetMouseVersion();
        }

        public bool GetDevice()
        {
            return GetMouseDevice();
        }

        public String GetDeviceName()
        {
            return GetMouseDeviceName();
        }

        public String GetProductName()
        {
            return GetMouseProductName();
        }

        public String GetVid()
        {
            return GetMouseVid();
        }

        public String GetPid()
        {
            return GetMousePid();
        }

        /// <summary>
        /// With GetFwLine this lets the bootloader read the firmware one line at a time; in the
        /// tests the lines are S-records, and the S0 and S9 lines produce no data blocks.
        /// </summary>
        public uint GetFwNumLines()
        {
            return GetMouseFwNumLines();
        }
        public String GetFwLine(uint lineNumber)
        {
            return GetMouseFwLine(lineNumber);
        }

    }
}
