/*
 * Builds the update objects, with the state handler starting in STATE_WAITING_BOOTLOADER, and the
 * bootloader and updater take them by ref. It creates all three wizard forms before any is shown.
 * The Closed handler is attached to one form at a time, and each new form takes the previous
 * form's screen position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using MouseUpdater.Bootloader;
using MouseUpdater.DeviceDll;

namespace MouseUpdater.Prinetor
{
    /// <summary>
    /// Runs the Prinetor wizard. It shows the forms in PrinetorForms one at a time and ends the message
    /// loop after the last one closes.
    /// </summary>
    internal class appContextPrinetor : ApplicationContext
    {
        public const double dbCheckVersion = 1.00;
        private StateHandler stateHandler;
        private DeviceListener deviceListener;
        private Dll_interface mouseDevice;
        private BL_Base fsBootloader;
        private DeviceUpdater mouseUpdater;

        // Form order in the below list determines the order form appear in later on
        private List<Form> PrinetorForms;

        private Form currForm;
        private int currIdx;

        public appContextPrinetor()
        {
            stateHandler = new StateHandler(eState.STATE_WAITING_BOOTLOADER);
            deviceListener = new DeviceListener();
            PrinetorForms = new List<Form>();
            mouseDevice = new Dll_mouse();
            // The bootloader needs stateHandler and mouseDevice, and the updater needs those plus
            // fsBootloader, so these lines must keep this order.
            fsBootloader = new BL_FSWinUsb(ref stateHandler, ref mouseDevice);
            mouseUpdater = new DeviceUpdater(ref stateHandler, ref mouseDevice, ref fsBootloader, dbCheckVersion);
            PrinetorForms.Add(new frmPrinetorMouseStep2());
            PrinetorForms.Add(new frmPrinetorMouseUpdater(ref mouseUpdater, ref stateHandler, ref deviceListener));
            PrinetorForms.Add(new frmFinishLynnUpdater());
            currForm = PrinetorForms.First();
            currIdx = PrinetorForms.IndexOf(currForm);
            currForm.Closed += new EventHandler(OnFormClosed); // Eventhandler for when Form closes
            currForm.Show();
        }

        private void OnFormClosed(object sender, EventArgs e)
        {
            // Captured before Dispose, since the disposed form's position is carried over to the
            // next one.
            Point lastLocation = currForm.Location;
            currForm.Dispose();
            // The pre-increment moves to the next index before the bounds check. After the first
            // form currIdx becomes 1 and frmPrinetorMouseUpdater is shown. After the third it
            // becomes 3, equal to Count, so the message loop ends.
            if (++currIdx < PrinetorForms.Count)
            {
                currForm = PrinetorForms.ElementAt(currIdx);
                if (currForm != null)
                {
                    currForm.Closed += new EventHandler(OnFormClosed);
                    currForm.Location = lastLocation;
                    currForm.Show();
                }
                else
                {
                    ExitThread();
                    return;
                }
            }
            else
            {
                ExitThread();
                return;
            }
        }
    }
}
