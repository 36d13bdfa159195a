/*
 * Runs a three-step wizard as the application's message-loop context. The constructor builds the
 * update objects in dependency order and passes them by ref to the middle form. It creates all
 * three forms up front and shows the first. Each time the current form closes, OnFormClosed
 * disposes it and shows the next list entry at the closed form's screen position. After the last
 * entry it ends the loop with ExitThread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using MouseUpdater.Bootloader;
using MouseUpdater.DeviceDll;

namespace MouseUpdater.Dawn
{
    internal class appContextDawn : ApplicationContext
    {
        public const double dbCheckVersion = 1.00;
        private StateHandler stateHandler;
        private DeviceListener deviceListener;
        private Dll_interface mouseDevice;
        private BL_Base fsBootloader;
        private DeviceUpdater mouseUpdater;

        // Form order in the below list determines the order form appear in later on
        private List<Form> DawnForms;

        private Form currForm;
        private int currIdx;

        public appContextDawn()
        {
            stateHandler = new StateHandler(eState.STATE_WAITING_BOOTLOADER);
            deviceListener = new DeviceListener();
            DawnForms = new List<Form>();
            mouseDevice = new Dll_mouse();
            fsBootloader = new BL_FSWinUsb(ref stateHandler, ref mouseDevice);
            mouseUpdater = new DeviceUpdater(ref stateHandler, ref mouseDevice, ref fsBootloader, dbCheckVersion);
            DawnForms.Add(new frmDawnMouseStep1());
            DawnForms.Add(new frmDawnMouseUpdater(ref mouseUpdater, ref stateHandler, ref deviceListener));
            DawnForms.Add(new frmFinishDawnUpdater());
            // First() needs a non-empty list, which the three Add calls above guarantee, so
            // currIdx starts at 0.
            currForm = DawnForms.First();
            currIdx = DawnForms.IndexOf(currForm);
            currForm.Closed += new EventHandler(OnFormClosed); // Eventhandler for when Form closes
            currForm.Show();
        }

        /// <summary>
        /// Only the form currently showing is subscribed, so this runs once per step. With three
        /// forms, closing the form at index 2 raises currIdx to 3, which fails the Count test and
        /// exits.
        /// </summary>
        private void OnFormClosed(object sender, EventArgs e)
        {
            // Read before Dispose so the next form opens where the user left the previous one.
            Point lastLocation = currForm.Location;
            currForm.Dispose();
            if (++currIdx < DawnForms.Count)
            {
                currForm = DawnForms.ElementAt(currIdx);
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
