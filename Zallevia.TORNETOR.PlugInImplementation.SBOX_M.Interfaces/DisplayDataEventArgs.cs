/*
 * Event data for displaying a live or recorded frame: a frame time, a reference time and an
 * optional tag, handed to the OnDisplayLiveData and OnDisplayRecordData handlers of the device
 * controls.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public class DisplayDataEventArgs : EventArgs
    {
        protected object m_oTag;
        /// <summary>
        /// new DateTime(0) is midnight on 1 January of year 1; both constructors overwrite these
        /// initializers, so that value never reaches a handler.
        /// </summary>
        protected DateTime m_oFrameTime = new DateTime(0);
        protected DateTime m_oReferenceTime = new DateTime(0);

        public DisplayDataEventArgs(DateTime oFrameTime, DateTime oReferenceTime)
        {
            m_oFrameTime = oFrameTime;
            m_oReferenceTime = oReferenceTime;
            // The two-argument form leaves Tag null; handlers that read Tag must allow for that.
            m_oTag = null;
        }

        public DisplayDataEventArgs(DateTime oFrameTime, DateTime oReferenceTime, object oTag)
        {
            m_oFrameTime = oFrameTime;
            m_oReferenceTime = oReferenceTime;
            m_oTag = oTag;
        }

        public virtual DateTime FrameTime
        {
            get
            {
                return m_oFrameTime;
            }
        }

        public virtual DateTime ReferenceTime
        {
            get
            {
                return m_oReferenceTime;
            }
        }

        public virtual object Tag
        {
            get
            {
                return m_oTag;
            }
        }
    }
}
