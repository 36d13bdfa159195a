using System;

namespace MouseUpdater
{
    //! Class to wrap arguments for dispatched events
    public class DeviceListenerEvent : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and read through the getters, so an event's device and
        /// connected state never change after creation.
        /// </summary>
        private Common.VidPid VidPid;
        private bool bConnected;

        //! Constructor
        /*!
         * \param vidPid a VID, PID pair
         * \param connected TRUE indicates device has arrived, FALSE indicates departure
         */
        public DeviceListenerEvent(Common.VidPid vidPid, bool connected)
        {
            VidPid = vidPid;
            bConnected = connected;
        }

        /*! \brief Gets the VID, PID associated with the event
         * \return a VID, PID pair
        */
        public Common.VidPid GetVidPid()
        {
            return VidPid;
        }

        /*! \brief Gets the connected state
         * \return TRUE means the device has arrived, FALSE means device has departed
        */
        public bool Connected()
        {
            return bConnected;
        }
    }
}
