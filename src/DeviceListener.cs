/*
 * Watches for USB device-interface arrivals and removals on behalf of one window and turns them
 * into VID/PID events. Start registers the window for notifications of every interface class. The
 * window must then pass each of its messages to Process, which pulls the VID and PID from the
 * device path. An event is raised only for pairs added with AddDevice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MouseUpdater
{
    /// <summary>
    /// Registers a window for USB device-interface notifications and raises RaiseDeviceEvent when
    /// one of the added VID/PID pairs arrives or is removed.
    /// </summary>
    public class DeviceListener
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
        // dbcc_size, dbcc_devicetype, dbcc_reserved and dbcc_classguid come before dbcc_name.
        private const int DBCC_NAME_OFFSET = 28;

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// This field only marks where the variable-length, null-terminated name begins;
            /// Process reads the name from the raw pointer instead.
            /// </summary>
            public short dbcc_name;
        }

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, int Flags);

        [DllImport("USER32.DLL", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr Handle);

        public event EventHandler<DeviceListenerEvent> RaiseDeviceEvent;

        private List<Common.VidPid> devices = new List<Common.VidPid>();
        private IntPtr notificationHandle = IntPtr.Zero;

        public void AddDevice(Common.VidPid vidPid)
        {
            devices.Add(vidPid);
        }

        public void RemoveAll()
        {
            devices.Clear();
        }

        /// <summary>
        /// With DEVICE_NOTIFY_ALL_INTERFACE_CLASSES the filter's class GUID is ignored, so it stays
        /// empty and notifications arrive for every interface class.
        /// </summary>
        public void Start(IntPtr hwnd)
        {
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(filter);
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            notificationHandle = RegisterDeviceNotification(hwnd, ref filter, DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
        }

        public void Stop(IntPtr hwnd)
        {
            // Clearing the handle makes a second Stop do nothing.
            if (notificationHandle != IntPtr.Zero)
            {
                UnregisterDeviceNotification(notificationHandle);
                notificationHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads a device-interface arrival or removal; VID and PID come from a device path such as
        /// \\?\USB#VID_15A2&amp;PID_0035#...
        /// </summary>
        public void Process(ref Message m)
        {
            if (m.Msg != WM_DEVICECHANGE)
            {
                return;
            }
            int change = m.WParam.ToInt32();
            // The devicetype field at offset 4 is checked before the name is read, because other
            // broadcast types do not carry a device path at offset 28.
            if ((change != DBT_DEVICEARRIVAL && change != DBT_DEVICEREMOVECOMPLETE) || Marshal.ReadInt32(m.LParam, 4) != DBT_DEVTYP_DEVICEINTERFACE)
            {
                return;
            }

            string path = Marshal.PtrToStringAuto(IntPtr.Add(m.LParam, DBCC_NAME_OFFSET));
            // Matching ignores case and the groups are then upper-cased, so a lower-case path such
            // as "vid_15a2&pid_0035" still matches a pair added as "15A2"/"0035".
            Match match = Regex.Match(path, "VID_([0-9A-F]{4})&PID_([0-9A-F]{4})", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return;
            }

            Common.VidPid vidPid = new Common.VidPid(match.Groups[1].Value.ToUpper(), match.Groups[2].Value.ToUpper());
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            EventHandler<DeviceListenerEvent> handler = RaiseDeviceEvent;
            // The listener test shows that a fresh VidPid with the same strings is found. After
            // RemoveAll nothing matches, so messages are then dropped.
            if (devices.Contains(vidPid) && handler != null)
            {
                handler(this, new DeviceListenerEvent(vidPid, change == DBT_DEVICEARRIVAL));
            }
        }
    }
}
