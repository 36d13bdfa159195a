/*
 * Checks single rules of the updater without starting the wizard: state transitions and the order
 * of their announcements, when an unplug is a failure, how firmware records become transfer
 * blocks, failure on an unacknowledged erase, the version check behind the update button, the
 * window region and the listener's VID/PID filter. Private members of BL_FSWinUsb are reached
 * through reflection. Each test sets the mouse environment variables again, because they are
 * shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CustomShapedFormRegion;
using MouseUpdater.Bootloader;
using MouseUpdater.DeviceDll;
using Xunit;

namespace MouseUpdater.Tests
{
    public class RuleTests
    {
        [Fact]
        public void State_machine_follows_an_update_and_announces_each_change_first()
        {
            StateHandler states = new StateHandler(eState.STATE_WAITING_BOOTLOADER);
            List<string> seen = new List<string>();
            // Recording the state inside the handler shows what GetState returns while each event
            // is being raised.
            states.RaiseUpdaterEvent += (s, e) => seen.Add(e.Get() + " " + states.GetState());

            states.DoEvent(eEvent.EVENT_STARTED);
            Assert.Equal(eState.STATE_WAITING_DEVICE, states.GetState());
            Assert.Equal(eState.STATE_WAITING_BOOTLOADER, states.GetPreviousState());
            // Both entries already show the new state, so the state is set before either is
            // raised, and the state-change announcement comes before the triggering event.
            Assert.Equal(new[] { "EVENT_STATE_CHANGE STATE_WAITING_DEVICE", "EVENT_STARTED STATE_WAITING_DEVICE" }, seen);

            // Each event moves the update one step: the bootloader arrives, the user starts, the
            // flash is erased, the data is processed and downloaded, and then the updater waits
            // for the user again.
            eEvent[] events = { eEvent.EVENT_BOOTLOADER_ARRIVAL, eEvent.EVENT_UPDATE_STARTED, eEvent.EVENT_PROCESS_DATA_START, eEvent.EVENT_DOWNLOAD_DATA_START, eEvent.EVENT_UPDATE_FINISHED };
            eState[] expected = { eState.STATE_WAITING_USER1, eState.STATE_ERASING_FLASH, eState.STATE_PROCESSING_DATA, eState.STATE_DOWNLOADING, eState.STATE_WAITING_USER2 };
            for (int i = 0; i < events.Length; i++)
            {
                states.DoEvent(events[i]);
                Assert.Equal(expected[i], states.GetState());
            }

            // Next pressed in STATE_WAITING_USER2 leaves the state where it is.
            states.DoEvent(eEvent.EVENT_NEXT_BUTTON);
            Assert.Equal(eState.STATE_WAITING_USER2, states.GetState());
        }

        [Fact]
        public void Unplugging_counts_as_a_failure_only_while_updating()
        {
            StateHandler states = new StateHandler(eState.STATE_DOWNLOADING);
            states.RaiseUpdaterEvent += (s, e) => { };
            states.DoEvent(eEvent.EVENT_BOOTLOADER_REMOVE);
            // During a download, losing the bootloader is a failure.
            Assert.Equal(eState.STATE_FAILED, states.GetState());

            states = new StateHandler(eState.STATE_WAITING_USER1);
            states.RaiseUpdaterEvent += (s, e) => { };
            states.DoEvent(eEvent.EVENT_DEVICE_REMOVE);
            // While the updater waits for the user, the device removal only empties the state.
            Assert.Equal(eState.STATE_NULL, states.GetState());
        }

        [Fact]
        public void Firmware_S1_records_become_blocks_of_eight_bytes_and_a_short_rest()
        {
            Wizard.SetUpMouse("none");
            StateHandler states = new StateHandler();
            Dll_interface mouse = new Dll_mouse();
            BL_FSWinUsb bootloader = new BL_FSWinUsb(ref states, ref mouse);

            // ProcessFwData runs directly, without Init, and stores its output in the private
            // txtStep. Blocks are made only from S1 lines; the S0 header and the S9 end line leave
            // nothing.
            typeof(BL_FSWinUsb).GetMethod("ProcessFwData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bootloader, null);

            string blocks = (string)typeof(BL_FSWinUsb).GetField("txtStep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bootloader);
            // Each block reads as length, start address, end address and data, followed by a
            // space. For example, "08 1A00 1A07 4420823CFDE6F1C2" is 8 bytes from 0x1A00 to
            // 0x1A07. A 16-byte record splits into two 8-byte blocks, the 5-byte record gives "05
            // 1A20 1A24", and the reset vector gives "02 FFFE FFFF 1A00".
            Assert.Equal(
                "08F800F8070102030405060708 " +
                "081A001A074420823CFDE6F1C2 081A081A0F6B30F90EC7DD01E4 " +
                "081A101A17887534A20F0B0D04 081A181A1FC36ED80E71E0FD77 " +
                "051A201A24B07670EB94 02FFFEFFFF1A00 ", blocks);
        }

        [Fact]
        public void Erase_that_the_bootloader_never_acknowledges_fails_the_update()
        {
            Wizard.SetUpMouse("bootloader");
            StateHandler states = new StateHandler(eState.STATE_WAITING_USER1);
            List<eEvent> seen = new List<eEvent>();
            states.RaiseUpdaterEvent += (s, e) => seen.Add(e.Get());
            Dll_interface mouse = new Dll_mouse();
            BL_FSWinUsb bootloader = new BL_FSWinUsb(ref states, ref mouse);
            bootloader.Init();

            // Unplugging after Init but before DoUpdate means the erase gets no answer.
            Wizard.Plug("none");
            bootloader.DoUpdate();

            // Filtering out the state-change events leaves the update's own events in the order
            // they were raised.
            Assert.Equal(new[] { eEvent.EVENT_BOOTLOADER_READY, eEvent.EVENT_ERASE_FLASH_START, eEvent.EVENT_ERASE_FLASH_FAIL, eEvent.EVENT_UPDATE_FAILED },
                seen.Where(e => e != eEvent.EVENT_STATE_CHANGE).ToArray());
        }

        [Theory]
        [InlineData("0.90", true)]
        [InlineData("1.00", false)]
        public void Update_button_switches_a_mouse_with_older_firmware_into_its_bootloader_and_programs_it(string version, bool programmed)
        {
            Wizard.SetUpMouse("mouse");
            // The bootloader tests use a different PID; this one gives the mouse's own PID so that
            // the updater treats it as the mouse rather than the bootloader.
            Environment.SetEnvironmentVariable("MOUSE_PID", "0010");
            Environment.SetEnvironmentVariable("MOUSE_VERSION", version);
            CLocalization.getInstance().setCulture("");
            StateHandler states = new StateHandler(eState.STATE_WAITING_USER1);
            List<eEvent> seen = new List<eEvent>();
            states.RaiseUpdaterEvent += (s, e) => seen.Add(e.Get());
            Dll_interface mouse = new Dll_mouse();
            BL_Base bootloader = new BL_FSWinUsb(ref states, ref mouse);
            // The last argument is the target version that the mouse's reported version is
            // compared against.
            DeviceUpdater updater = new DeviceUpdater(ref states, ref mouse, ref bootloader, 1.00);
            DeviceListener listener = new DeviceListener();
            updater.SubscribeEvents(ref listener);

            states.DoEvent(eEvent.EVENT_UPDATE_BUTTON);

            Assert.Equal(programmed ? eEvent.EVENT_UPDATE_FINISHED : eEvent.EVENT_FW_IS_CURRENT, seen.Last());
            // 0x1A00 is where the first data record starts, so "4420823C" shows it was programmed;
            // an untouched flash stays all zero.
            Assert.Equal(programmed ? "4420823C" : "00000000", BitConverter.ToString(File.ReadAllBytes(Wizard.FlashFile), 0x1A00, 4).Replace("-", ""));
        }

        [Fact]
        public void Window_region_leaves_out_pixels_near_the_key_colour()
        {
            using (Bitmap bitmap = new Bitmap(4, 2))
            {
                for (int x = 0; x < 4; x++)
                {
                    bitmap.SetPixel(x, 0, Color.FromArgb(30, 30, 30));
                    bitmap.SetPixel(x, 1, Color.FromArgb(30, 30, 30));
                }
                bitmap.SetPixel(0, 0, Color.White);
                // The distance is 25 + 25 + 25 = 75, which is not above the tolerance of 100.
                // Because the comparison is strict, a distance of exactly 100 would also be cut.
                bitmap.SetPixel(1, 0, Color.FromArgb(230, 230, 230));   // 75 from white: cut
                bitmap.SetPixel(2, 0, Color.FromArgb(200, 200, 200));   // 165 from white: kept

                Region region = BitmapToRegion.getRegionFast(bitmap, Color.White, 100);

                Assert.False(region.IsVisible(0, 0));
                Assert.False(region.IsVisible(1, 0));
                Assert.True(region.IsVisible(2, 0));
                // Row 0 becomes one rectangle from x = 2 with width 2, because the dark pixels are
                // 675 away from white.
                Assert.True(region.IsVisible(3, 0));
                Assert.True(region.IsVisible(0, 1));
                // Row 1 is one rectangle covering x = 0 to 3, so x = 4, one past the bitmap, lies
                // outside it.
                Assert.False(region.IsVisible(4, 1));
            }
        }

        [Fact]
        public void Device_listener_reports_only_the_pairs_it_was_given()
        {
            DeviceListener listener = new DeviceListener();
            List<string> seen = new List<string>();
            listener.RaiseDeviceEvent += (s, e) => seen.Add(e.GetVidPid().GetVid() + ":" + e.GetVidPid().GetPid() + " " + e.Connected());
            listener.AddDevice(new Common.VidPid("15A2", "0035"));

            // The window handle is zero because Process never reads HWnd. This path's pair was not
            // added, so no event is raised.
            Wizard.WithDeviceChange(IntPtr.Zero, true, @"\\?\USB#VID_FFFF&PID_000A#5&1&0&1#{a5dcbf10-6530-11d2-901f-00c04fb951ed}", m => listener.Process(ref m));
            Wizard.WithDeviceChange(IntPtr.Zero, true, Wizard.BootloaderPath.ToLower(), m => listener.Process(ref m));
            Wizard.WithDeviceChange(IntPtr.Zero, false, Wizard.BootloaderPath, m => listener.Process(ref m));
            listener.RemoveAll();
            // After RemoveAll the same removal is ignored, so only two entries are recorded.
            Wizard.WithDeviceChange(IntPtr.Zero, false, Wizard.BootloaderPath, m => listener.Process(ref m));

            Assert.Equal(new[] { "15A2:0035 True", "15A2:0035 False" }, seen);
        }
    }
}
