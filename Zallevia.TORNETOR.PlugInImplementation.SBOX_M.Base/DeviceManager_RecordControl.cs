/*
 * Runs DeviceManager's recording control on its own background thread and passes change requests
 * to it. RecordControl_ChangeRun writes the requested record mode, monitoring mode and record
 * status, each with a flag, into shared fields under m_oRecordControl_ThreadLock. It then calls
 * RecordControl_Run, which creates the worker if there is none, replaces it if it was aborted, and
 * interrupts it if it is blocked. RecordControl_Stop sets the shared stop flag under the same
 * lock, then moves from an interrupt to timed joins and finally to Abort.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization;
using System.IO.Ports;

using Zallevia.Common;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public partial class DeviceManager : ISerializable, IDeviceManager
	{
        /// <summary>
        /// Makes sure a worker exists and is awake. It checks three cases in order, and a freshly
        /// started thread still reaches the two later checks.
        /// </summary>
        public void RecordControl_Run()
        {
            // Every exception in this method is caught and discarded without tracing, unlike in
            // RecordControl_Stop.
            try
            {
                // Thread existiert noch nicht

                if (m_oRecordControl_WorkerThread == null)
                {
                    // The finished event is created only with the first worker. RecordControl_Stop
                    // waits on it only when a thread object exists.
                    m_oRecordControl_AutoEventThreadFinished = new AutoResetEvent(false);

                    // The stop flag is cleared before starting, so a flag left set by an earlier
                    // RecordControl_Stop is not in place when the new worker begins.
                    lock (m_oRecordControl_ThreadLock)
                    {
                        m_bRecordControl_ThreadStop = false;
                    }

                    m_oRecordControl_WorkerThread = new Thread(RecordControl_WorkerThread);

                    m_oRecordControl_WorkerThread.Name = "AutoControlThread";
                    // As a background thread, the worker does not keep the process running at
                    // exit.
                    m_oRecordControl_WorkerThread.IsBackground = true;
                    m_oRecordControl_WorkerThread.Priority = ThreadPriority.Normal;
                    m_oRecordControl_WorkerThread.Start();

                    // The short pause lets the new thread leave the Unstarted state before the
                    // state checks below.
                    Thread.Sleep(10);
                }

                // Thread vorhanden, aber abgebrochen, neustart

                if ((m_oRecordControl_WorkerThread.ThreadState & System.Threading.ThreadState.Aborted) != 0)
                {
                    // ThreadState is a flags enum, so the Aborted bit is tested with a mask. A new
                    // Thread object is needed because an aborted thread cannot be started again.
                    Trace.WriteLine("$$$ RecordControl_Run: Start Thread");

                    lock (m_oRecordControl_ThreadLock)
                    {
                        m_bRecordControl_ThreadStop = false;
                    }

                    m_oRecordControl_WorkerThread = new Thread(RecordControl_WorkerThread);

                    m_oRecordControl_WorkerThread.Name = "AutoControlThread";
                    m_oRecordControl_WorkerThread.IsBackground = true;
                    m_oRecordControl_WorkerThread.Priority = ThreadPriority.Normal;
                    m_oRecordControl_WorkerThread.Start();

                    Thread.Sleep(10);
                }

                // Thread vorhanden, im Schlafmodus, fortsetzen

                if (m_oRecordControl_WorkerThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    // This runs only when the state equals WaitSleepJoin exactly. Interrupt raises
                    // ThreadInterruptedException in the worker to end its wait early.
                    Trace.WriteLine("$$$ RecordControl_Run: Interrupt Thread");
                    m_oRecordControl_WorkerThread.Interrupt();

                    Thread.Sleep(10);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The three requests are handled the same way. The flag is reset and the requested value
        /// is set to the current value; only if the caller asked for the change and the new value
        /// differs are the flag set and the new value stored. For example, if eRecordMode equals
        /// m_eRecordControl_DoRecordMode, the mode flag stays false even when bChangeRecordMode is
        /// true.
        /// </summary>
        public void RecordControl_ChangeRun(Boolean bChangeRecordMode, eDevice_RecordMode eRecordMode,
                                            Boolean bChangeMonitoringMode,eDevice_RecordMode eMonitoringMode,
                                            Boolean bChangeRecordStatus, eRecordControl_RecordStatus eRecordStatus)
        {
            lock (m_oRecordControl_ThreadLock)
            {
                // Each call overwrites any earlier request that is still pending.
                m_bRecordControl_DoRecordMode_ChangeRequest = false;
                m_eRecordControl_DoRecordMode_ChangeRequest = m_eRecordControl_DoRecordMode;
                if (bChangeRecordMode && m_eRecordControl_DoRecordMode_ChangeRequest != eRecordMode)
                {
                    Trace.WriteLine("$$$ RecordControl_ChangeRun: Mode change from: " + m_eRecordControl_DoRecordMode.ToString() + " to " + eRecordMode.ToString());
                    m_bRecordControl_DoRecordMode_ChangeRequest = true;
                    m_eRecordControl_DoRecordMode_ChangeRequest = eRecordMode;
                }

                m_bRecordControl_DoMonitoringMode_ChangeRequest = false;
                m_eRecordControl_DoMonitoringMode_ChangeRequest = m_eRecordControl_DoMonitoringMode;
                if (bChangeMonitoringMode && m_eRecordControl_DoMonitoringMode_ChangeRequest != eMonitoringMode)
                {
                    Trace.WriteLine("$$$ RecordControl_ChangeRun: Monitor change from: " + m_eRecordControl_DoMonitoringMode.ToString() + " to " + eMonitoringMode.ToString());
                    m_bRecordControl_DoMonitoringMode_ChangeRequest = true;
                    m_eRecordControl_DoMonitoringMode_ChangeRequest = eMonitoringMode;
                }

                m_bRecordControl_DoRecordStatus_ChangeRequest = false;
                m_eRecordControl_DoRecordStatus_ChangeRequest = m_eRecordControl_DoRecordStatus;
                if (bChangeRecordStatus && m_eRecordControl_DoRecordStatus_ChangeRequest != eRecordStatus)
                {
                    Trace.WriteLine("$$$ RecordControl_ChangeRun: Set Record Status from: " + m_eRecordControl_DoRecordStatus.ToString() + " to " + eRecordStatus.ToString());
                    m_bRecordControl_DoRecordStatus_ChangeRequest = true;
                    m_eRecordControl_DoRecordStatus_ChangeRequest = eRecordStatus;
                }
            }

            // This is called after the lock is released, so that the worker is started or woken.
            RecordControl_Run();
        }

		public void RecordControl_Stop()
		{
			try
			{
                lock (m_oRecordControl_ThreadLock)
                {
                    m_bRecordControl_ThreadStop = true;
                }

                if (m_oRecordControl_WorkerThread != null)
                {
                    // A 100 ms grace period comes before any interrupt is sent.
                    Thread.Sleep(100);

                    if (m_oRecordControl_WorkerThread.IsAlive)
                    {
                        m_oRecordControl_WorkerThread.Interrupt();

                        // After the interrupt, Join waits up to 610 ms for the thread to exit.
                        if ((m_oRecordControl_WorkerThread.Join(610)) == false)
                        {
                            // new TimeSpan(10000) is 10,000 ticks, which is 1 ms. Passing true
                            // exits the synchronization context before the wait.
                            m_oRecordControl_AutoEventThreadFinished.WaitOne(new TimeSpan(10000), true);

                            // After Abort, the thread's state carries Aborted, which lets
                            // RecordControl_Run build a replacement.
                            m_oRecordControl_WorkerThread.Abort();
                            m_oRecordControl_WorkerThread.Join(500);
                        }
                    }
                }
			}
			catch(Exception e)
			{
				// Exceptions from any step above are caught here, and only their message is
				// traced.
				Trace.WriteLine("$$$ " + e.Message);
			}
		}
	}
}
