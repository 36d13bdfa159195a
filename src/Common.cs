/*
 * Shared helpers for the updater. KnockOutSystray stops a tray application and records its
 * executable path, which ReviveSystray later uses to start it again. VidPid compares pairs of
 * vendor and product IDs, and the progress-bar helpers map a 0..1 fraction onto a 0..100 bar.
 */
using System;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SmoothProgressBar;
using System.IO;

namespace MouseUpdater
{
    public class Common
    {
        /// <summary>
        /// Set by KnockOutSystray; it stays empty when no tray process is found, and then
        /// ReviveSystray does nothing.
        /// </summary>
        private static string sysTrayPath = "";
        const int WM_USER = 0x400;
        const int WM_RULING_SYSTRAY_NOBBLE = WM_USER + 0x12;

        public static bool bExiting = false;

        public struct VidPid
        {
            private string Vid;
            private string Pid;

            public VidPid(string vid, string pid)
            {
                Vid = vid;
                Pid = pid;
            }

            public string GetVid()
            {
                return Vid;
            }

            public string GetPid()
            {
                return Pid;
            }

            public static bool operator == (VidPid vidPid1, VidPid vidPid2)
            {
                return (vidPid1.Vid == vidPid2.Vid) && (vidPid1.Pid == vidPid2.Pid);
            }

            public static bool operator != (VidPid vidPid1, VidPid vidPid2)
            {
                return !(vidPid1 == vidPid2);
            }

            public override bool Equals(object obj)
            {
                return obj is VidPid && this == (VidPid)obj;
            }

            /// <summary>
            /// A constant hash stays consistent with ==, since equal pairs always hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return 0;
            }

        }


        [DllImport("USER32.DLL")]
        public static extern IntPtr FindWindow(string lpClassName,
        string lpWindowName);

        [DllImport("USER32.DLL", SetLastError = true)]
        public static extern int SendNotifyMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

        [DllImport("PSAPI.DLL", CharSet = CharSet.Auto)]
        public static extern int GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder path, int pathLen);

        [DllImport("SHELL32.DLL", CharSet = CharSet.Auto)]
        public static extern IntPtr ShellExecute(IntPtr hWnd, String operation, String file, String parameters, string directory, int nShowCmd);

        public static void KnockOutSystray()
        {
            IntPtr filterDrv = FindWindow("Ixtelin_Tray", "Ixtelin Tray");
            var process = Process.GetProcessesByName("IxtelinTray");

            // Records the path of the first matching process even when no tray window exists, so
            // the process can be restarted later.
            if (process.Length > 0)
            {
                StringBuilder buff = new StringBuilder(256);
                GetModuleFileNameEx(process[0].Handle, IntPtr.Zero, buff, buff.Capacity);
                sysTrayPath = buff.ToString();
            }

            if (filterDrv != IntPtr.Zero)
            {
                int i = 0;

                // SendNotifyMessage does not wait for the window to handle the message; the loop
                // then checks up to 11 times, 500 ms apart, for the window to close, about 5.5 s
                // at most.
                SendNotifyMessage(filterDrv, WM_RULING_SYSTRAY_NOBBLE, 0, IntPtr.Zero);

                while (i++ <= 10)
                {
                    filterDrv = FindWindow("Ixtelin_Tray", "Ixtelin Tray");
                    if (filterDrv == IntPtr.Zero)
                        break;
                    Thread.Sleep(500);
                }
                // Any process of that name still running after the wait is killed, whether or not
                // its window closed.
                process = Process.GetProcessesByName("IxtelinTray");
                foreach(Process p in process)
                {
                    p.Kill();
                }
            }
        }
        public static void ReviveSystray()
        {
            IntPtr filterDrv = FindWindow("Ixtelin_Tray", "Ixtelin Tray");
            if (filterDrv == IntPtr.Zero && sysTrayPath.Length > 0)
            {
                string directory = Path.GetDirectoryName(sysTrayPath);
                // Starts the program with the argument "0" and show command 0, which is hidden,
                // then waits one second.
                ShellExecute(IntPtr.Zero, "open", sysTrayPath, "0", directory, 0);
                Thread.Sleep(1000);
            }
        }

        public static void ResetProgressBar(ref SmoothProgressBar.SmoothProgressBar rProgressBar)
        {
            rProgressBar.Maximum = 100;
            rProgressBar.Minimum = 0;
            rProgressBar.Value = rProgressBar.Minimum;
        }

        public static void SetProgressBar(ref SmoothProgressBar.SmoothProgressBar rProgressBar, float newPercent)
        {
            // Scales, truncates, then clamps: 0.456 gives 45, 1.2 gives 100, and −0.1 gives 0 when
            // the bar runs 0..100.
            float percent = newPercent * 100.0f;
            int clampedProgress = (int)percent;
            clampedProgress = (clampedProgress > rProgressBar.Maximum) ? rProgressBar.Maximum : (clampedProgress < rProgressBar.Minimum) ? rProgressBar.Minimum : clampedProgress;
            rProgressBar.Value = clampedProgress;
        }

    }
}
