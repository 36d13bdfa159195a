/*
 * Drives the whole program through the Wizard helper: it runs Main on a UI thread, clicks buttons
 * by name and feeds device-change messages. What is plugged in comes from the MOUSE_PLUGGED
 * variable and can change mid-run through Wizard.Plug. Results are read from the step form names,
 * label texts and colours, button visibility, the flash file written by the update and the log
 * file. A step is found as the last visible open form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;

namespace MouseUpdater.Tests
{
    public class WizardTests
    {
        [Fact]
        public void Wizard_goes_from_step_one_through_the_update_to_the_finish_window()
        {
            using (Wizard wizard = new Wizard("bootloader"))
            {
                Assert.Equal("frmDawnMouseStep1", wizard.Step.Name);
                // Button1 on the first step opens the updater step.
                wizard.Click("Button1");
                Assert.Equal("frmDawnMouseUpdater", wizard.Step.Name);
                // The update runs inside this click. Next only becomes visible when it ends, so a
                // click on a hidden Next would do nothing and the finish step would never appear.
                wizard.Click("ButtonUpdate");
                wizard.Click("ButtonNext");
                Assert.Equal("frmFinishDawnUpdater", wizard.Step.Name);
                wizard.Click("Button1");
                Assert.True(wizard.Exited());
            }
        }

        [Fact]
        public void Close_button_exits_at_every_step()
        {
            // Each entry holds the clicks that reach the first, second and finish steps in turn.
            // Close must end the program from each of them.
            string[][] clicksToStep = { new string[0], new[] { "Button1" }, new[] { "Button1", "ButtonUpdate", "ButtonNext" } };
            foreach (string[] clicks in clicksToStep)
            {
                using (Wizard wizard = new Wizard("bootloader"))
                {
                    foreach (string button in clicks)
                    {
                        wizard.Click(button);
                    }
                    wizard.Click("ButtonClose");
                    Assert.True(wizard.Exited(), "closing at step " + (clicks.Length + 1));
                }
            }
        }

        [Theory]
        [InlineData("bootloader", "Imperator Mouse detected", "", false, true)]
        [InlineData("mouse", "Waiting Bootloader...", "Connect Imperator mouse in Bootloader mode", false, false)]
        [InlineData("none", "No Imperator Mouse detected", "Connect the mouse in bootloader mode.", true, false)]
        public void Updater_window_detects_what_is_plugged_in(string plugged, string status, string info, bool red, bool offersUpdate)
        {
            using (Wizard wizard = new Wizard(plugged))
            {
                wizard.Click("Button1");
                // Only the bootloader is recognised as ready. A running mouse asks to be put in
                // bootloader mode, and an empty port turns the status red.
                Assert.Equal(status, wizard.Find("labelMouseUpdateStatus").Text);
                Assert.Equal(info, wizard.Find("DawnInfoText").Text);
                Assert.Equal(red, wizard.Find("labelMouseUpdateStatus").ForeColor == Color.Red);
                Assert.Equal(offersUpdate, wizard.OnUi(() => wizard.Find("ButtonUpdate").Visible));
            }
        }

        [Fact]
        public void Update_programs_the_firmware_into_the_flash_while_the_bar_moves()
        {
            using (Wizard wizard = new Wizard("bootloader"))
            {
                wizard.Click("Button1");
                List<int> progress = new List<int>();
                SmoothProgressBar.SmoothProgressBar bar = (SmoothProgressBar.SmoothProgressBar)wizard.Find("progressBar");
                // Every Value setter invalidates the bar, so each progress value is recorded as it
                // is set.
                wizard.OnUi(() => { bar.Invalidated += (s, e) => progress.Add(bar.Value); return 0; });

                wizard.Click("ButtonUpdate");

                Assert.Equal("Update completed", wizard.Find("labelMouseUpdateStatus").Text);
                Assert.True(wizard.OnUi(() => wizard.Find("ButtonNext").Visible));
                // More than ten different values show the bar moved through the update rather than
                // jumping to the end.
                Assert.True(progress.Distinct().Count() > 10);
                byte[] flash = File.ReadAllBytes(Wizard.FlashFile);
                // Only the three records at 0x1A00 to 0x1A20 are checked. The record at 0xF800 and
                // the reset vector are not programmed.
                foreach (Tuple<int, string> record in Wizard.Records.Skip(1).Take(3))
                {
                    Assert.Equal(record.Item2, BitConverter.ToString(flash, record.Item1, record.Item2.Length / 2).Replace("-", ""));
                }
                Assert.Equal(0xFF, flash[0x1200]);   // erased
                Assert.Equal(0x00, flash[0x1000]);   // below the first erased address, 0x10B0
                Assert.Equal(0x00, flash[0xF800]);   // the page that is never erased nor written
                Assert.Equal(0x00, flash[0xFFFE]);   // the reset vector
            }
        }

        [Fact]
        public void Bootloader_plugged_in_while_waiting_offers_update_and_unplugged_while_updating_fails()
        {
            using (Wizard wizard = new Wizard("none"))
            {
                wizard.Click("Button1");
                Assert.False(wizard.OnUi(() => wizard.Find("ButtonUpdate").Visible));

                Wizard.Plug("bootloader");
                // The message goes through the step form's own WndProc, as a real arrival would.
                wizard.SendDeviceChange(true, Wizard.BootloaderPath);
                Assert.Equal("Imperator Mouse detected", wizard.Find("labelMouseUpdateStatus").Text);
                Assert.True(wizard.OnUi(() => wizard.Find("ButtonUpdate").Visible));

                SmoothProgressBar.SmoothProgressBar bar = (SmoothProgressBar.SmoothProgressBar)wizard.Find("progressBar");
                wizard.OnUi(() =>
                {
                    // The handler runs on the UI thread partway through the update. Invoke from
                    // that thread runs at once, so the removal is handled before the update
                    // continues.
                    bar.Invalidated += (s, e) =>
                    {
                        // Checking the variable makes the unplug happen only once, since
                        // Plug("none") changes it straight away.
                        if (bar.Value > 0 && Environment.GetEnvironmentVariable("MOUSE_PLUGGED") == "bootloader")
                        {
                            Wizard.Plug("none");
                            wizard.SendDeviceChange(false, Wizard.BootloaderPath);
                        }
                    };
                    return 0;
                });
                wizard.Click("ButtonUpdate");

                Assert.Equal("Firmware update failed", wizard.Find("labelMouseUpdateStatus").Text);
                // After a failure Next stays hidden, so the finish step cannot be reached.
                Assert.False(wizard.OnUi(() => wizard.Find("ButtonNext").Visible));
            }
        }

        [Theory]
        [InlineData("ChineseSimplified", "zh-CN", "下一步")]
        [InlineData("English", "", "Next")]
        [InlineData(null, "", "Next")]
        public void Language_in_the_registry_gives_the_windows_their_culture(string language, string culture, string next)
        {
            const string key = @"SOFTWARE\Ixtelin\Mamba\FirmwareUpdater";
            try
            {
                if (language != null)
                {
                    // The value is written before the wizard starts, because Main reads the
                    // language first.
                    Registry.LocalMachine.CreateSubKey(key).SetValue("Language", language);
                }
                using (Wizard wizard = new Wizard("bootloader"))
                {
                    Assert.Equal(culture, wizard.WindowsCulture);
                    Assert.Equal(next, wizard.Find("Button1").Text);
                }
            }
            finally
            {
                // The false argument means no error is thrown when the key was never created, as
                // in the null case.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void A_run_writes_its_steps_to_the_log()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MouseUpdater.log");
            // Starting from the file's previous length means only this run's lines are read.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (Wizard wizard = new Wizard("bootloader"))
            {
                wizard.Click("Button1");
                wizard.Click("ButtonUpdate");
            }

            string written;
            using (FileStream file = File.OpenRead(log))
            {
                file.Seek(start, SeekOrigin.Begin);
                written = new StreamReader(file).ReadToEnd();
            }
            // Multiline $ matches only before "\n", so "\r?" allows the "\r" that a CRLF line
            // ending leaves before it.
            Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \[LEVEL_EXCESSIVE\] openDevice : Stage2 - success\r?$", RegexOptions.Multiline), written);
            Assert.Contains("Erase finished (fnEraseFlash)", written);
            Assert.Contains("[LEVEL_EXCESSIVE] Update Done", written);
        }
    }
}
