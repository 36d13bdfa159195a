/*
 * Drives the firmware-update flow as an event-driven state machine and passes progress values on
 * to listeners. Callers push events with DoEvent. Each event first goes through the transition
 * function Next and only then reaches subscribers, so handlers always see the already-updated
 * state. Every transition made by DoStateChange records the previous state and raises a nested
 * EVENT_STATE_CHANGE. Subscribers receive that nested event before the event that caused it.
 * Transitions happen only while at least one handler is attached to RaiseUpdaterEvent. Progress
 * values are delivered through DoProgress and never touch the state.
 */
using System;
using System.Windows.Forms;

namespace MouseUpdater
{
    public enum eState
    {
        STATE_NULL,
        STATE_WAITING_DEVICE,
        STATE_WAITING_USER1,
        STATE_WAITING_DRIVER,
        STATE_WAITING_BOOTLOADER,
        STATE_ERASING_FLASH,
        STATE_PROCESSING_DATA,
        STATE_DOWNLOADING,
        STATE_WAITING_USER2,
        STATE_FAILED
    }

    public enum eEvent
    {
        EVENT_STARTED,
        EVENT_UPDATE_BUTTON,
        EVENT_UPDATE_STARTED,
        EVENT_DEVICE_DETECT,
        EVENT_DEVICE_START_START,
        EVENT_DEVICE_START_DONE,
        EVENT_DEVICE_REMOVE,
        EVENT_BOOTLOADER_DETECT,
        EVENT_BOOTLOADER_SWITCH_START,
        EVENT_BOOTLOADER_SWITCH_DONE,
        EVENT_BOOTLOADER_READY,
        EVENT_BOOTLOADER_ARRIVAL,
        EVENT_BOOTLOADER_REMOVE,
        EVENT_ERASE_FLASH_START,
        EVENT_ERASE_FLASH_DONE,
        EVENT_ERASE_FLASH_FAIL,
        EVENT_PROCESS_DATA_START,
        EVENT_PROCESS_DATA_END,
        EVENT_DOWNLOAD_DATA_START,
        EVENT_DOWNLOAD_DATA_END,
        EVENT_UPDATE_FINISHED,
        EVENT_FW_IS_CURRENT,
        EVENT_NEXT_BUTTON,
        EVENT_TIMEOUT,
        EVENT_UPDATE_FAILED,
        EVENT_STATE_CHANGE
    }

    public class UpdaterEvent : EventArgs
    {
        private eEvent Event;

        public UpdaterEvent(eEvent evt)
        {
            this.Event = evt;
        }

        public eEvent Get()
        {
            return this.Event;
        }
    }

    /// <summary>
    /// Carries the float given to DoProgress unchanged; no range is checked here.
    /// </summary>
    public class ProgressEvent : EventArgs
    {
        private float progPercent;

        public ProgressEvent(float fProgPercent)
        {
            this.progPercent = fProgPercent;
        }

        public float Get()
        {
            return this.progPercent;
        }
    }

    public class StateHandler                           //Mealy Style FSM
    {

        public event EventHandler<UpdaterEvent> RaiseUpdaterEvent;

        public event EventHandler<ProgressEvent> RaiseProgressEvent;

        private eState currState;
        private eState prevState;

        /// <summary>
        /// Erasing, processing and downloading count as an update in progress. This decides whether
        /// a device or bootloader removal ends in STATE_FAILED or in STATE_NULL.
        /// </summary>
        private bool IsUpdating()
        {
            switch (this.currState)
            {
                case eState.STATE_ERASING_FLASH:
                case eState.STATE_PROCESSING_DATA:
                case eState.STATE_DOWNLOADING:
                    return true;

                default:
                    return false;
            }
        }

        public StateHandler()                           //Simple Event Driven State-Machine
        {
            this.currState = eState.STATE_NULL;
            this.prevState = eState.STATE_NULL;
        }

        /// <summary>
        /// The previous state starts equal to the initial state, so GetPreviousState gives a
        /// meaningful value before any transition.
        /// </summary>
        public StateHandler(eState InitialState)        // Constructor with initial state initialization
        {
            this.currState = InitialState;
            this.prevState = InitialState;
        }

        /// <summary>
        /// DoStateChange runs even when newState equals the current state. For example, two
        /// EVENT_FW_IS_CURRENT events in a row leave both fields at STATE_WAITING_USER2 and raise
        /// EVENT_STATE_CHANGE twice.
        /// </summary>
        private void DoStateChange(eState newState) //Executes state change
        {
            this.prevState = this.currState;
            this.currState = newState;

            this.DoEvent(eEvent.EVENT_STATE_CHANGE);
        }


        public eState GetState()                        // Gets current state
        {
            return this.currState;
        }

        public eState GetPreviousState()                // Gets previous state
        {
            return this.prevState;
        }

        /// <summary>
        /// The target state depends only on the event, with one exception: the removal events also
        /// check the current state. Events without a case leave the state unchanged. These include
        /// button presses, EVENT_TIMEOUT, EVENT_DEVICE_DETECT and the nested EVENT_STATE_CHANGE,
        /// which is why the recursion through DoStateChange stops after one level.
        /// </summary>
        private eState Next(eEvent triggerEvent)        //STATE TRANSITION FUNCTION
        {
            switch (triggerEvent)
            {
                case eEvent.EVENT_STARTED:
                case eEvent.EVENT_BOOTLOADER_DETECT:
                    this.DoStateChange(eState.STATE_WAITING_DEVICE);
                    break;
                case eEvent.EVENT_BOOTLOADER_SWITCH_START:
                    this.DoStateChange(eState.STATE_WAITING_BOOTLOADER);
                    break;
                case eEvent.EVENT_DEVICE_REMOVE:
                case eEvent.EVENT_BOOTLOADER_REMOVE:
                    // For example, a removal during STATE_DOWNLOADING moves to STATE_FAILED, while
                    // a removal during STATE_WAITING_USER1 moves to STATE_NULL.
                    this.DoStateChange((this.IsUpdating() == true) ? eState.STATE_FAILED : eState.STATE_NULL);
                    break;
                case eEvent.EVENT_BOOTLOADER_ARRIVAL:
                    this.DoStateChange(eState.STATE_WAITING_USER1);
                    break;

                case eEvent.EVENT_DEVICE_START_START:
                    this.DoStateChange(eState.STATE_WAITING_DRIVER);
                    break;
                case eEvent.EVENT_UPDATE_STARTED:
                    this.DoStateChange(eState.STATE_ERASING_FLASH);
                    break;
                case eEvent.EVENT_PROCESS_DATA_START:
                    this.DoStateChange(eState.STATE_PROCESSING_DATA);
                    break;
                case eEvent.EVENT_DOWNLOAD_DATA_START:
                    this.DoStateChange(eState.STATE_DOWNLOADING);
                    break;
                case eEvent.EVENT_UPDATE_FINISHED:
                case eEvent.EVENT_FW_IS_CURRENT:
                    this.DoStateChange(eState.STATE_WAITING_USER2);
                    break;
                case eEvent.EVENT_ERASE_FLASH_FAIL:
                case eEvent.EVENT_UPDATE_FAILED:
                    this.DoStateChange(eState.STATE_FAILED);
                    break;
            }

            return this.currState;
        }

        /// <summary>
        /// Unlike DoStateChange, Reset raises no EVENT_STATE_CHANGE, so subscribers are not told
        /// about it.
        /// </summary>
        public void Reset()                             //Reset FSM to special null state
        {
            this.currState = eState.STATE_NULL;
            this.prevState = eState.STATE_NULL;
        }

        /// <summary>
        /// With no subscriber attached, the event is dropped and the state does not change.
        /// </summary>
        public void DoEvent(eEvent evt)                 //Sends an event to the FSM to trigger next state
        {
            UpdaterEvent updaterEvent = new UpdaterEvent(evt);
            this.OnRaiseUpdaterEvent(updaterEvent);
        }

        public void DoProgress(float newPercent)
        {
            ProgressEvent progressEvent = new ProgressEvent(newPercent);
            this.OnRaiseProgressEvent(progressEvent);
        }

        //EVENT-HANDLING METHODS
        private void OnRaiseUpdaterEvent(UpdaterEvent e)
        {
            try 
            {
                EventHandler<UpdaterEvent> handler = RaiseUpdaterEvent;

                // The handler is copied into a local before the null check, so a subscriber that
                // detaches in between cannot cause a call on null.
                if (handler != null)
                {
                    // Next runs before the handlers, so a handler reading GetState sees the state
                    // that this event produced.
                    this.Next(e.Get());                   //Change the state in the FSM to handle received event
                    handler(this, e);                             //Raise Updater Event
                }
            }
            catch(Exception exc)
            {
                // Only the message is logged. A transition already made by Next stays in effect
                // even when a handler throws. An exception in a handler for the nested
                // EVENT_STATE_CHANGE is caught by the inner call, so the original event is still
                // delivered afterwards.
                CLogger.getInstance().writeLog(exc.Message, eLogLevel.LEVEL_ERROR);
            }
        }

        private void OnRaiseProgressEvent(ProgressEvent e)
        {
            EventHandler<ProgressEvent> handler = RaiseProgressEvent;

            if (handler != null)
            {
                handler(this, e);                             //Raise File Progress Event
            }

        }

    }

}
