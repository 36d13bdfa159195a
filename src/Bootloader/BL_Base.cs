/*
 * Defines the common shape of a bootloader driver. A subclass receives the state handler and
 * device interface through its constructor. SubscribeEvents then sends every updater event raised
 * by the state handler to HandleUpdaterEvent, which drives Init, DoUpdate and DeInit.
 */
using System;

namespace MouseUpdater.Bootloader
{
    internal abstract class BL_Base
    {
        // FIELDS //
        protected StateHandler stateHandler;
        protected MouseUpdater.DeviceDll.Dll_interface device;

        public abstract bool Init();
        public abstract void DeInit();
        public abstract bool DoUpdate();
        public abstract bool IsConnected();

        public abstract string VID
        {
            get;
            set;
        }

        public abstract string PID
        {
            get;
            set;
        }

        protected abstract void HandleUpdaterEvent(object sender, UpdaterEvent e);

        public BL_Base(ref StateHandler rStateHandler, ref MouseUpdater.DeviceDll.Dll_interface rDevice)
        {
            stateHandler = rStateHandler;
            device = rDevice;
        }

        public void SubscribeEvents()
        {
            stateHandler.RaiseUpdaterEvent += new EventHandler<UpdaterEvent>(HandleUpdaterEvent);
        }

        public void UnsubscribeEvents()
        {
            // Removing with a new delegate works because delegates with the same target and method
            // compare equal.
            stateHandler.RaiseUpdaterEvent -= new EventHandler<UpdaterEvent>(HandleUpdaterEvent);
        }
    }
}
