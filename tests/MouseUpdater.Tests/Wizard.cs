using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MouseUpdater.Tests
{
    /// <summary>
    /// Starts the program (Program.Main, which runs the Dawn wizard) on a UI thread, against the
    /// stand-in mouse of stubs/, whose settings it sets.
    /// </summary>
    sealed class Wizard : IDisposable
    {
        public const string BootloaderPath = @"\\?\USB#VID_15A2&PID_0035#6&1f2e3d&0&2#{a54e04ad-e06a-4a03-95bb-25aacc4e6cca}";
        public static readonly string FirmwareFile = Path.Combine(Path.GetTempPath(), "mouseupdater-test.s19");
        public static readonly string FlashFile = Path.Combine(Path.GetTempPath(), "mouseupdater-test.flash");

        // The firmware's S1 records: address and data. The one at 0xF800 lies in the page that is
        // never erased nor written; the last is the reset vector, which is never written.
        public static readonly Tuple<int, string>[] Records =
        {
            Tuple.Create(0xF800, "0102030405060708"),
            Tuple.Create(0x1A00, "4420823CFDE6F1C26B30F90EC7DD01E4"),
            Tuple.Create(0x1A10, "887534A20F0B0D04C36ED80E71E0FD77"),
            Tuple.Create(0x1A20, "B07670EB94"),
            Tuple.Create(0xFFFE, "1A00"),
        };

        // Mono posts Application.Exit's quit message to a window of the first UI thread, so every
        // wizard runs on this one thread, in turn, as in a real process.
        private static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();
        private static Control invoker;

        private readonly ManualResetEvent exited = new ManualResetEvent(false);
        private Exception failure;

        /// <summary>
        /// The UI culture of the wizard's thread once its windows are up. (Invoke runs a delegate
        /// under the caller's culture, so it can't be read that way.)
        /// </summary>
        public string WindowsCulture { get; private set; }

        static Wizard()
        {
            Thread ui = new Thread(() =>
            {
                invoker = new Control();
                invoker.CreateControl();
                foreach (Action action in uiWork.GetConsumingEnumerable())
                {
                    action();
                }
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        public Wizard(string plugged)
        {
            SetUpMouse(plugged);
            ManualResetEvent ready = new ManualResetEvent(false);
            uiWork.Add(() =>
            {
                EventHandler started = null;
                started = (sender, e) =>
                {
                    Application.Idle -= started;
                    WindowsCulture = Thread.CurrentThread.CurrentUICulture.Name;
                    ready.Set();
                };
                Application.Idle += started;
                try
                {
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    failure = e.InnerException;
                }
                ready.Set();
                exited.Set();
            });
            if (!ready.WaitOne(TimeSpan.FromSeconds(30)))
            {
                throw new TimeoutException("an earlier wizard is still running");
            }
            if (failure != null)
            {
                throw failure;
            }
        }

        /// <summary>
        /// Plugs in the stand-in mouse as given, with the firmware file and an all-zero flash.
        /// </summary>
        public static void SetUpMouse(string plugged)
        {
            Plug(plugged);
            Environment.SetEnvironmentVariable("MOUSE_VID", "FFFF");
            Environment.SetEnvironmentVariable("MOUSE_PID", "000A");
            Environment.SetEnvironmentVariable("MOUSE_VERSION", "0.90");
            Environment.SetEnvironmentVariable("MOUSE_FIRMWARE", FirmwareFile);
            Environment.SetEnvironmentVariable("MOUSE_FLASH", FlashFile);
            File.WriteAllLines(FirmwareFile, new[] { "S00600004844521B" }.Concat(Records.Select(r => S1(r.Item1, r.Item2))).Concat(new[] { "S9030000FC" }));
            File.WriteAllBytes(FlashFile, new byte[0x10000]);
        }

        public static void Plug(string what)
        {
            Environment.SetEnvironmentVariable("MOUSE_PLUGGED", what);
        }

        private static string S1(int address, string data)
        {
            int count = data.Length / 2 + 3;
            int sum = count + (address >> 8) + (address & 0xFF);
            for (int i = 0; i < data.Length; i += 2)
            {
                sum += Convert.ToInt32(data.Substring(i, 2), 16);
            }
            return "S1" + count.ToString("X2") + address.ToString("X4") + data + (~sum & 0xFF).ToString("X2");
        }

        public T OnUi<T>(Func<T> action)
        {
            return (T)invoker.Invoke(action);
        }

        /// <summary>
        /// The wizard's step now showing.
        /// </summary>
        public Form Step
        {
            get { return OnUi(() => Application.OpenForms.Cast<Form>().Last(f => f.Visible)); }
        }

        public Control Find(string name)
        {
            return OnUi(() => Application.OpenForms.Cast<Form>().Last(f => f.Visible).Controls.Find(name, true).Single());
        }

        /// <summary>
        /// Clicks the way a user can: a hidden or disabled button does nothing.
        /// </summary>
        public void Click(string button)
        {
            OnUi(() => { ((Button)Find(button)).PerformClick(); return 0; });
        }

        /// <summary>
        /// Hands the step the WM_DEVICECHANGE that Windows would send, with a
        /// DEV_BROADCAST_DEVICEINTERFACE holding the device path.
        /// </summary>
        public void SendDeviceChange(bool arrival, string path)
        {
            OnUi(() =>
            {
                Form step = Step;
                WithDeviceChange(step.Handle, arrival, path, m => typeof(Form).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(step, new object[] { m }));
                return 0;
            });
        }

        public static void WithDeviceChange(IntPtr window, bool arrival, string path, Action<Message> use)
        {
            IntPtr name = Marshal.StringToHGlobalAuto(path);
            int nameSize = (path.Length + 1) * Marshal.SystemDefaultCharSize;
            IntPtr broadcast = Marshal.AllocHGlobal(28 + nameSize);
            try
            {
                Marshal.WriteInt32(broadcast, 0, 28 + nameSize);   // dbcc_size
                Marshal.WriteInt32(broadcast, 4, 5);               // dbcc_devicetype: device interface
                Marshal.WriteInt32(broadcast, 8, 0);               // dbcc_reserved
                Marshal.Copy(Guid.Empty.ToByteArray(), 0, IntPtr.Add(broadcast, 12), 16);
                byte[] bytes = new byte[nameSize];
                Marshal.Copy(name, bytes, 0, nameSize);
                Marshal.Copy(bytes, 0, IntPtr.Add(broadcast, 28), nameSize);
                use(Message.Create(window, 0x0219, new IntPtr(arrival ? 0x8000 : 0x8004), broadcast));
            }
            finally
            {
                Marshal.FreeHGlobal(broadcast);
                Marshal.FreeHGlobal(name);
            }
        }

        public bool Exited()
        {
            return exited.WaitOne(TimeSpan.FromSeconds(10));
        }

        public void Dispose()
        {
            if (!exited.WaitOne(0))
            {
                OnUi(() => { Application.Exit(); return 0; });
                exited.WaitOne(TimeSpan.FromSeconds(10));
            }
        }
    }
}
