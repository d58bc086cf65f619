/*
 * Runs the recording workflow of DeviceManager as a polling state machine on a worker thread. Each
 * pass takes the current MultiSequenz and moves m_eRecordControl_DoRecordStatus one step through
 * initialize, start, wait for the recording to end, stop, read the data status, download and
 * archive. It then sleeps and, under m_oRecordControl_ThreadLock, applies any pending requests to
 * change the record mode, the monitoring mode or the status. Error states may show a message box,
 * then return to Monitoring, some of them by way of an abort step. Archiving runs on a second
 * thread, and the loop watches the shared in-progress flag until that flag clears. Along the way
 * the loop raises display updates and, when a state has waited more than 5000 ms of poll time,
 * asks the devices for their record status.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
using Zallevia.Common.HelpSupport;
using Zallevia.Common.ArchivateSupport;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/*6+-------------------------------------------------------------------------------
	 *	
	 *	Class	:	DeviceManager
	 *	Info	:
	 *	---------------------------------------------------------------------------------
	 *	created	:	15.02.2006 
	 *	---------------------------------------------------------------------------------
	 *-6<---------------------------------------------------------------------------5*/
	public partial class DeviceManager: 
                    System.Runtime.Serialization.ISerializable, 
                    IDeviceManager, 
                    IHelp_Provider, 
                    ITranslation_Provider,
					System.Collections.IEnumerator, 
                    System.Collections.IEnumerable, 
                    ICloneable
	{
        #region >>> RecordControl Implementation <<<

        #region >>> Event RecordControlArchivate <<<

        /// <summary>
        /// Subscribers are combined into the m_OnRecordControlArchivate delegate, and
        /// RecordControlArchivate_Raise invokes them. Adding and removing both lock on the
        /// instance, so two threads subscribing at the same moment both end up in the delegate.
        /// </summary>
        public event RecordControlArchivateEventHandler RecordControlArchivate
        {
            add
            {
                lock (this)
                {
                    m_OnRecordControlArchivate += value;
                }
            }
            remove
            {
                lock (this)
                {
                    m_OnRecordControlArchivate -= value;
                }
            }
        }

        /// <summary>
        /// Invokes each subscribed handler in order, passing the sender and arguments through
        /// unchanged. If nobody has subscribed, the call does nothing.
        /// </summary>
        public virtual void RecordControlArchivate_Raise(object sender, RecordControlStatusEventArgs e)
        {
            if (m_OnRecordControlArchivate != null)
                m_OnRecordControlArchivate(sender, e);
        }

        #endregion

        #region >>> RecordControl <<<

        /*2---------------------------------------------------------------------------
         *	
         *	Property	: RecordControl_ArchivationInProgress
         *
         *	Info		: 
         *--------------------------------------------------------------------------2*/
        public bool RecordControl_ArchivationInProgress
        {
            get
            {
                // Starts as false, so the getter reports the flag exactly as it stood inside the
                // lock.
                bool ret = false;
                // Takes the same lock the worker loop uses for every write to this flag, so a
                // reader never sees a write that is only half done.
                lock (m_oRecordControl_ThreadLock)
                {
                    ret = m_bRecordControl_ArchivationInProgress;
                }
                return ret;
            }
        }
        #endregion

        #region >>> RecordControl_WorkerThread <<<

        //*****************************************************************************
        // 
        /*2---------------------------------------------------------------------------
		 *	
		 *	Function	:	RecordControl_WorkerThread
		 *
		 *	Info		:	Contrlos and monitors the record proceedure, activly
		 *              :   and the archiving.
		 *--------------------------------------------------------------------------2*/
        //*****************************************************************************
        protected void RecordControl_WorkerThread()
        {
            // This outer try only catches what escapes the loop, such as a thread abort. Its
            // finally block always signals that the thread has finished.
            try
            {
                // Poll delay in milliseconds for the current pass. It lives across passes, and
                // each handled state sets it again. Short values of 30 or 50 are used while
                // monitoring, and 200 to 600 otherwise.
                int iWaitTime        = 300;
                // Countdown to the next display-update event. Monitoring states take 10 off per
                // pass, so starting from 100 the event fires every 10th pass. Other states set it
                // to 0, so the event fires on every pass.
                int iDisplayUpdateTime = 100;
                // Decides which polling profile the states use: quick polls with thinned display
                // events, or slow polls with an event on every pass.
                bool bIsMonitoring = false;
                // Adds up the poll time a waiting state has spent without making progress. It is
                // reset to 0 when a state advances. Once it passes 5000, the loop sends a status
                // request to the devices.
                int iRecordControl_ArchivationInProgress_Working = 0;
                bool bIsThreadStop = false;

                // Clears the archivation flag left over from any earlier run. It also takes an
                // initial reading of the stop request, so a stop asked for before the thread began
                // skips the loop entirely.
                lock (m_oRecordControl_ThreadLock) { m_bRecordControl_ArchivationInProgress = false; bIsThreadStop = m_bRecordControl_ThreadStop; }
                // The stop flag is read again under the lock after the switch, after the sleep,
                // and after a thread interrupt, so the loop ends within about one poll interval of
                // a stop request.
                while (!bIsThreadStop)
                {
                    try
                    {
                        // Reads the property once, so the whole pass works on a single instance.
                        // When it is null the switch is skipped, and only the stop, display and
                        // change-request handling run.
                        MultiSequenz oMultiSequenz = this.MultiSequenz;
                        if (oMultiSequenz != null)
                        {
                            // Monitoring counts as active when a monitoring mode is set. It also
                            // counts when a RecordGlobal recording sits between Undefined and
                            // StopRecord in the enum order. For example, monitoring mode NoRecord
                            // with record mode RecordGlobal and status StopRecord gives true.
                            // Record mode Record with no monitoring mode gives false, which means
                            // 300 ms polls with a display event on every pass.
                            if ((m_eRecordControl_DoMonitoringMode != eDevice_RecordMode.NoRecord)
                                || ((m_eRecordControl_DoRecordMode == eDevice_RecordMode.RecordGlobal)
                                  && ((m_eRecordControl_DoRecordStatus >= eRecordControl_RecordStatus.Undefined)
                                  && (m_eRecordControl_DoRecordStatus <= eRecordControl_RecordStatus.StopRecord))))
                                bIsMonitoring = true;
                            else
                                bIsMonitoring = false;

                            // Each case does at most one step of work and then sets the next
                            // status, so a transition takes effect on the following pass, after
                            // the sleep and after any change request has been applied.
                            switch (m_eRecordControl_DoRecordStatus)
                            {
                                #region ------ >> case Record_Status.Undefined:
                                // Starting point of a recording. Nothing starts while an earlier
                                // archive run still holds the in-progress flag; the state stays
                                // Undefined and checks again every 300 ms.
                                case eRecordControl_RecordStatus.Undefined:                     //  1
                                    bool bIsArchivationInProgress;
                                    lock (m_oRecordControl_ThreadLock) { bIsArchivationInProgress = m_bRecordControl_ArchivationInProgress; }
                                    if (!bIsArchivationInProgress)
                                    {
                                        // Stamps the moment initialization began, under the lock
                                        // because other members of the class may read this
                                        // timestamp.
                                        lock (m_oRecordControl_ThreadLock) { m_oRecordControl_InitializationStartDateTime = DateTime.Now; }
                                        // NoRecord goes straight to Monitoring. The three
                                        // recording modes ask the MultiSequenz to initialize the
                                        // devices for that mode. Any other mode value leaves the
                                        // status unchanged, so initialization is tried again on
                                        // the next pass.
                                        switch (m_eRecordControl_DoRecordMode)
                                        {
                                            case eDevice_RecordMode.NoRecord:               // -1
                                                m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                                break;

                                            case eDevice_RecordMode.Record:                 //  0
                                            case eDevice_RecordMode.RecordGlobal:           //  1
                                            case eDevice_RecordMode.RecordSb:               //  2
                                                try
                                                {
                                                    // A false return or an exception both lead to
                                                    // Error_Initializing, which on a later pass may show
                                                    // a message and then triggers the abort step.
                                                    if (oMultiSequenz.InitializeRecord(m_eRecordControl_DoRecordMode))
                                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.CheckReady_Initializing;
                                                    else
                                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_Initializing;
                                                }
                                                catch (Exception e)
                                                {
                                                    Trace.WriteLine("$$$ RecordControl_WorkerThread InitializeRecord - Exception - " + e.ToString());
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_Initializing;
                                                }
                                                break;
                                        }
                                        // A short wait lets the readiness check in the next state
                                        // begin quickly after initialization has been sent.
                                        iWaitTime = 30;
                                    }
                                    else
                                    {
                                        // While an archive run is still active, the wait stays
                                        // long and a display event fires on every pass, so the
                                        // display keeps showing the waiting state.
                                        iWaitTime = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    break;
                                #endregion << case Record_Status.Undefined: <<

                                #region ------ >> case Record_Status.CheckReady_Initializing:
                                // Polls every device until all of them report that record
                                // initialization is complete. Time spent not ready goes into the
                                // counter, which may trigger a status request.
                                case eRecordControl_RecordStatus.CheckReady_Initializing:       //  2
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime    = 50;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime    = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    bool bIsReady = true;
                                    // An empty sequence list leaves bIsReady true, so the state
                                    // moves on to StartRecording at once.
                                    int nSequenzCount = oMultiSequenz.SingleSequenzList.Count;
                                    // The loop stops at the first device that is not ready.
                                    // Sequences without a Device are skipped and never block
                                    // readiness.
                                    for (int nIndex = 0; (nIndex < nSequenzCount)&&(bIsReady!=false); nIndex++)
                                    {
                                        SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                        if (oSingleSequenz.Device != null)
                                        {
                                            switch (m_eRecordControl_DoRecordMode)
                                            {
                                                case eDevice_RecordMode.NoRecord:               // -1
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                                    continue;
                                                
                                                case eDevice_RecordMode.Record:                 //  0
                                                case eDevice_RecordMode.RecordGlobal:           //  1
                                                case eDevice_RecordMode.RecordSb:               //  2
                                                    // For any of the three recording modes, a single
                                                    // uninitialized device is enough to keep the whole
                                                    // state waiting.
                                                    if (oSingleSequenz.Device.IsRecord_Initialized()==false)
                                                        bIsReady = false;
                                                    break;
                                                        
                                                default:
                                                    continue;
                                            }
                                        }
                                    }
                                    // Once every device is ready, recording is started on the next
                                    // pass and the wait counter restarts from 0.
                                    if (bIsReady)
                                    {
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.StartRecording;
                                        iRecordControl_ArchivationInProgress_Working = 0;
                                    }
                                    else
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    break;
                                #endregion << case Record_Status.CheckReady_Initializing: <<
                                #region ------ >> case Record_Status.StartRecording:
                                // Sends the start command once. Unlike the waiting states, it adds
                                // nothing to the counter, because the result comes back directly
                                // from StartRecord.
                                case eRecordControl_RecordStatus.StartRecording:                //  3
                                    switch (m_eRecordControl_DoRecordMode)
                                    {
                                        case eDevice_RecordMode.NoRecord:                       // -1
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                            break;
                                                        
                                        case eDevice_RecordMode.Record:                         //  0
                                        case eDevice_RecordMode.RecordGlobal:                   //  1
                                        case eDevice_RecordMode.RecordSb:                       //  2
                                            try
                                            {
                                                // True means the recording was accepted and the end
                                                // of the recording is now awaited. A false return or
                                                // an exception leads to Error_StartRecord and from
                                                // there to the abort step.
                                                if (oMultiSequenz.StartRecord(m_eRecordControl_DoRecordMode))
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.CheckReady_Recording;
                                                else
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_StartRecord;
                                            }
                                            catch (Exception e)
                                            {
                                                Trace.WriteLine("$$$ RecordControl_WorkerThread StartRecord - Exception - " + e.ToString());
                                                m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_StartRecord;
                                            }
                                            break;
                                    }
                                    // A short wait gets the first check of the recording state
                                    // under way quickly after the start.
                                    iWaitTime = 30;
                                    break;
                                #endregion << case Record_Status.StartRecording: <<

                                #region >>> OK -- >> case Record_Status.CheckReady_Recording: || Record_Status.RecordIsRunning
                                // Both statuses share one check. The state switches between
                                // RecordIsRunning and CheckReady_Recording until every device
                                // reports that it has recorded and none reports a continuing
                                // recording.
                                case eRecordControl_RecordStatus.CheckReady_Recording:          //  5
                                case eRecordControl_RecordStatus.RecordIsRunning:               //  4
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime       = 50;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {        
                                        iWaitTime       = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    // bIsRecording becomes true if any checked device reports a
                                    // continuing recording. bIsSbRecorded stays true only while
                                    // each checked device reports it has recorded. With an empty
                                    // list, the pair false/true leads straight to StopRecord.
                                    bool bIsRecording = false;
                                    bool bIsSbRecorded = true;
                                    try
                                    {
                                        int nCount = oMultiSequenz.SingleSequenzList.Count;
                                        // The scan ends at the first device that has not recorded,
                                        // so later devices are not checked for a continuing
                                        // recording on that pass.
                                        for (int nIndex = 0; (nIndex < nCount) && (bIsSbRecorded != false); nIndex++)
                                        {
                                            SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                            if (oSingleSequenz.Device != null)
                                            {
                                                if (oSingleSequenz.Device.IsRecord_Recorded() == false)
                                                    bIsSbRecorded = false;
                                                // Only devices that implement IDevice_V0101 can
                                                // report a continuing recording. Older devices only
                                                // report whether they have recorded.
                                                if ((oSingleSequenz.Device is IDevice_V0101)
                                                && (((IDevice_V0101)oSingleSequenz.Device).IsRecord_Continued()))
                                                    bIsRecording = true;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // After an exception, both flags keep the values gathered
                                        // so far and are acted on below as usual.
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread Wait_RecordRecorded - Exception - " + e.ToString());
                                    }
                                    // A continuing recording wins over the recorded check, so a
                                    // running recording keeps this state even when every device
                                    // also reports recorded. The counter keeps growing during a
                                    // long recording, so a status request goes out about every
                                    // 5000 ms of poll time.
                                    if (bIsRecording)
                                    {
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.RecordIsRunning;
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    }
                                    else if (bIsSbRecorded)
                                    {
                                        // Every device has recorded and none is continuing, so the
                                        // stop phase follows and the wait counter restarts.
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.StopRecord;
                                        iRecordControl_ArchivationInProgress_Working = 0;
                                    }
                                    else
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    break;
                                #endregion << case Record_Status.CheckReady_Recording: || Record_Status.RecordIsRunning <<

                                #region >>> OK ------ >> case Record_Status.StopRecord:
                                        // Waits until every device with a Device object reports
                                        // that its recording has stopped. Only then does it call
                                        // StopRecord on the MultiSequenz.
                                        case eRecordControl_RecordStatus.StopRecord:                    //  6
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 50;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    // Starts out true, so an empty list, or an exception before
                                    // any device reports not stopped, moves straight on to the
                                    // stop call.
                                    bool bIsRecordStop = true;
                                    try
                                    {
                                        int nCount = oMultiSequenz.SingleSequenzList.Count;
                                        for (int nIndex = 0; (nIndex < nCount) && (bIsRecordStop != false); nIndex++)
                                        {
                                            SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                            // The first device that has not stopped ends the scan
                                            // for this pass. Time spent waiting goes into the
                                            // counter.
                                            if ((oSingleSequenz.Device != null) && (oSingleSequenz.Device.IsRecord_Stopped()==false))
                                                    bIsRecordStop = false;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread Wait_RecordStopped - Exception - " + e.ToString());
                                    }

                                    if (bIsRecordStop)
                                    {
                                        try
                                        {
                                            // The status moves on to reading the data state
                                            // whether StopRecord succeeds or throws; only a trace
                                            // line tells the two apart.
                                            oMultiSequenz.StopRecord();
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ReadDataState_RecordStoped;
                                        }
                                        catch (Exception e)
                                        {
                                            Trace.WriteLine("$$$ RecordControl_WorkerThread StopRecord - Exception - " + e.ToString());
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ReadDataState_RecordStoped;
                                        }
                                        iRecordControl_ArchivationInProgress_Working = 0;
                                    }
                                    else
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    break;
                                #endregion << case Record_Status.StopRecord: <<

                                #region ------ >> case Record_Status.ReadDataState_RecordStoped, 
                                // Waits until every device has received its data status. The next
                                // step then depends on the record mode: Record and RecordGlobal
                                // decide whether to download, RecordSb goes straight to archiving,
                                // and NoRecord returns to Monitoring.
                                case eRecordControl_RecordStatus.ReadDataState_RecordStoped:        //  7
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 30;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    // Same all-devices pattern as the stop check: starts true,
                                    // ends the scan at the first device still missing its data
                                    // status, and skips sequences without a Device.
                                    bool isDataStatusReceived = true;
                                    try
                                    {
                                        int nCount = oMultiSequenz.SingleSequenzList.Count;
                                        for (int nIndex = 0; (nIndex < nCount) && (isDataStatusReceived != false); nIndex++)
                                        {
                                            SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                            if ((oSingleSequenz.Device != null) && (oSingleSequenz.Device.IsRecord_DataStatusReceived() == false))
                                                isDataStatusReceived = false;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 1 - Exception - " + e.ToString());
                                    }
                                    if (isDataStatusReceived)
                                    {
                                        // Mode values not listed here leave the status unchanged,
                                        // although the counter below is still reset.
                                        switch (m_eRecordControl_DoRecordMode)
                                        {
                                            case eDevice_RecordMode.NoRecord:               // -1
                                                m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                                break;
                                            
                                            case eDevice_RecordMode.Record:                 //  0
                                            case eDevice_RecordMode.RecordGlobal:           //  1
                                                // A download is started only if at least one
                                                // sequence reports that the data size was received.
                                                // Without one, the state returns to Monitoring and
                                                // no download or archive takes place.
                                                bool bIsDataSize = false;
                                                try
                                                {
                                                    int nCount = oMultiSequenz.SingleSequenzList.Count;
                                                    for (int nIndex = 0; (nIndex < nCount); nIndex++)
                                                    {
                                                        SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                                        // IDevice_V0101 devices are checked through
                                                        // RecordStatus_V0101, older devices through
                                                        // RecordStatus. A sequence with no Device also sets
                                                        // bIsDataSize. The scan never stops early, because a
                                                        // single match is enough.
                                                        IDevice oDevice = oSingleSequenz.Device;
                                                        IDevice_V0101 oDevice_V0101 = oDevice as IDevice_V0101;
                                                        if (oDevice_V0101 != null)
                                                        {
                                                            if (oDevice_V0101.RecordStatus_V0101 == eDevice_RecordStatus_V0101.RECORD_STATUS_SIZE_RECEIVED)
                                                                bIsDataSize = true;
                                                        }
                                                        else if (oDevice != null)
                                                        {
                                                            if (oDevice.RecordStatus == eDevice_RecordStatus.RECORD_STATUS_SIZE_RECEIVED)
                                                                bIsDataSize = true;
                                                        }
                                                        else
                                                            bIsDataSize = true;
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 2 - Exception - " + e.ToString());
                                                }
                                                // An exception during the scan leaves bIsDataSize as
                                                // far as it got, and the choice here is made on that
                                                // value.
                                                if (bIsDataSize)
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ReadDataDataState_DownloadOk;
                                                else
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                                
                                                break;

                                            // RecordSb skips the download, so archiving follows
                                            // directly after the data status has been received.
                                            case eDevice_RecordMode.RecordSb:               //  2
                                                m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateActiveMultiSequencFile;
                                                break;
                                        }

                                        // Reset for every mode once the data status is complete,
                                        // so the download wait starts counting from 0.
                                        iRecordControl_ArchivationInProgress_Working = 0;
                                    }
                                    else
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    break;
                                #endregion << case Record_Status.ReadDataState_RecordStoped, 

                                #region ------ >> case Record_Status.ReadDataDataState_DownloadOk:
                                // Issues the download request for Record and RecordGlobal, or
                                // forwards RecordSb to archiving. This state does not touch the
                                // wait counter.
                                case eRecordControl_RecordStatus.ReadDataDataState_DownloadOk:   //  8
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 30;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    switch (m_eRecordControl_DoRecordMode)
                                    {
                                        case eDevice_RecordMode.NoRecord:           // -1
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                            break;
                                        
                                        case eDevice_RecordMode.Record:             //  0
                                        case eDevice_RecordMode.RecordGlobal:       //  1
                                            try
                                            {
                                                // True moves on to waiting for the download data. A
                                                // false return or an exception leads to
                                                // Error_DownloadRecord, which resets everything to
                                                // Monitoring with mode NoRecord.
                                                if (oMultiSequenz.DownloadRecord())
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ReadDataState_Downloading;
                                                else
                                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_DownloadRecord;
                                            }
                                            catch (Exception e)
                                            {
                                                Trace.WriteLine("$$$ RecordControl_WorkerThread DownloadRecord - Exception - " + e.ToString());
                                                m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_DownloadRecord;
                                            }
                                            break;

                                        // Handled the same way as in the data-state step, so
                                        // RecordSb reaches archiving by either route.
                                        case eDevice_RecordMode.RecordSb:           //  2
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateActiveMultiSequencFile;
                                            break;
                                    }
                                    break;
                                #endregion << case Record_Status.ReadDataDataState_DownloadOk: <<

                                #region    >>   case Record_Status.ReadDataState_Downloading:
                                // Polls until every device reports its download data ready, then
                                // hands over to archiving. Time spent waiting goes into the
                                // counter, which may trigger a status request.
                                case eRecordControl_RecordStatus.ReadDataState_Downloading:         //  9
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 50;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 300;
                                        iDisplayUpdateTime = 0;
                                    }
                                    // Starts true and becomes false at the first device whose
                                    // download data is not ready. Sequences without a Device are
                                    // ignored.
                                    bool bIsDataupload = true;
                                    try
                                    {
                                        int nCount = oMultiSequenz.SingleSequenzList.Count;
                                        for (int nIndex = 0; (nIndex < nCount) && (bIsDataupload != false); nIndex++)
                                        {
                                            SingleSequenz oSingleSequenz = (SingleSequenz)oMultiSequenz.SingleSequenzList[nIndex];
                                            if ((oSingleSequenz.Device != null) && (oSingleSequenz.Device.IsRecordDownloadData_Ready() == false))
                                                bIsDataupload = false;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 1 - Exception - " + e.ToString());
                                    }
                                    // When every device is ready, archiving starts on the next
                                    // pass and the counter is reset.
                                    if (bIsDataupload)
                                    {
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateActiveMultiSequencFile;
                                        iRecordControl_ArchivationInProgress_Working = 0;
                                    }
                                    else
                                        iRecordControl_ArchivationInProgress_Working += iWaitTime;
                                    break;
                                #endregion <<   case Record_Status.ReadDataState_Downloading <<

                                #region    >>   case Record_Status.ArchivateActiveMultiSequencFile:
                                // Starts the archive work on its own thread, so the polling loop
                                // keeps running, and keeps raising display events, while the
                                // archive runs.
                                case eRecordControl_RecordStatus.ArchivateActiveMultiSequencFile:   // 10
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 30;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 200;
                                        iDisplayUpdateTime = 0;
                                    }

                                    // The status is set before the thread starts, so the next pass
                                    // is already in the state that waits on the in-progress flag.
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.RecordControlIsArchivingRecord;

                                    // Info to Execute agent, to archivate file data
                                    Thread oThread2 = new Thread(new ThreadStart(this.RecordControl_ArchivateActiveMultiSequence_Worker));
                                    // A named thread at normal priority makes the archive worker
                                    // easy to tell apart in traces and debuggers.
                                    oThread2.Name = "RecordControl_ArchivateActiveMultiSequence_Worker";
                                    oThread2.Priority = ThreadPriority.Normal;
                                    oThread2.Start();
                                    // The next state reads the in-progress flag and moves on as
                                    // soon as it is false, so this short pause comes before that
                                    // first read.
                                    Thread.Sleep(50);
                                    break;
                                #endregion <<   case Record_Status.ArchivateActiveMultiSequencFile: << 

                                #region >>> OK -- >> case Record_Status.RecordControlIsArchivingRecord:
                                // Stays here until the in-progress flag is false. It then resets
                                // to Monitoring with mode NoRecord, which ends this recording
                                // cycle.
                                case eRecordControl_RecordStatus.RecordControlIsArchivingRecord:    // 11
                                    if (bIsMonitoring)
                                    {
                                        iWaitTime = 30;
                                        iDisplayUpdateTime -= 10;
                                    }
                                    else
                                    {
                                        iWaitTime = 200;
                                        iDisplayUpdateTime = 0;
                                    }
                                    bool bIsArchivating;
                                    // The flag is shared with the archive thread and the public
                                    // property, so it is read only under the thread lock.
                                    lock (m_oRecordControl_ThreadLock) { bIsArchivating = m_bRecordControl_ArchivationInProgress; }
                                    if (bIsArchivating == false)
                                    {
                                        // The mode is set to NoRecord so that Monitoring decides
                                        // afresh, from the monitoring mode, whether a new cycle
                                        // begins.
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                        m_eRecordControl_DoRecordMode = eDevice_RecordMode.NoRecord;
                                    }
                                    break;
                                #endregion << case Record_Status.RecordControlIsArchivingRecord: <<
                                
                                #region    >>   case Record_Status.Monitoring -- >> case Record_Status.Undefined
                                // Idle state. With no monitoring mode it polls every 600 ms. With
                                // a monitoring mode set, it copies that mode into the record mode
                                // and starts a new cycle through Undefined, but only while the
                                // network is connected.
                                case eRecordControl_RecordStatus.Monitoring:                    //  0
                                    // Reasserting Monitoring and NoRecord keeps this state stable
                                    // until a monitoring mode or a change request arrives.
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                    {
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                        m_eRecordControl_DoRecordMode = eDevice_RecordMode.NoRecord;
                                        iWaitTime = 600;
                                        iDisplayUpdateTime = 0;
                                    }
                                    else
                                    {
                                        // The record mode is copied even while disconnected, so
                                        // the cycle that starts later uses the current monitoring
                                        // mode.
                                        m_eRecordControl_DoRecordMode = m_eRecordControl_DoMonitoringMode;
                                        // When disconnected, the state stays in Monitoring and
                                        // checks the connection again every 200 ms before starting
                                        // any device command.
                                        if(this.NetworkState == eDeviceManager_NetworkState.Connected)
                                        {
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Undefined;
                                            iWaitTime = 30;
                                            iDisplayUpdateTime -= 10;
                                        }
                                        else
                                        {
                                            iWaitTime = 200;
                                            iDisplayUpdateTime = 0;
                                        }
                                    }
                                    break;
                                #endregion <<   case Record_Status.Monitoring -- case Record_Status.Undefined <<

                                #region    >>   case Record_Status.AbortRecordCommand: 12
                                // Entered from the error states for initialization and start. A
                                // successful abort goes through StopRecord, so the normal stop,
                                // read-data and archive path still runs. A failed abort ends in
                                // Error_AbortRecord.
                                case eRecordControl_RecordStatus.AbortRecordCommand_InProgress:     // 12
                                    try
                                    {
                                        // CheckNetworkCommunicationError runs only on a false
                                        // return. An exception takes the Error_AbortRecord branch
                                        // without that call.
                                        if (oMultiSequenz.AbortRecord())
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.StopRecord;
                                        else
                                        {
                                            m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_AbortRecord;
                                            CheckNetworkCommunicationError();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread AbortRecord - Exception - " + e.ToString());
                                        m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_AbortRecord;
                                    }
                                    // Clears the in-progress flag in every outcome, so a new start
                                    // from Undefined is not held back by it.
                                    lock (m_oRecordControl_ThreadLock) { m_bRecordControl_ArchivationInProgress = false; }
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    break;
                                #endregion <<   case Record_Status.AbortRecordCommand 12 <<

                                #region    >>   case Record_Status.Error_Initializing
                                // A message box is shown only when no monitoring mode is active.
                                // MessageBox.Show blocks this worker until the box is closed, and
                                // the state then always moves on to the abort step.
                                case eRecordControl_RecordStatus.Error_Initializing:                //  -1
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                        MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_InitializeRecord", "Initialisierung der Geräte ist fehlgeschlagen\r\nAufnahme wird abgebrochen"),
                                                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // The abort is issued on the next pass, after the sleep and
                                    // after any pending change request.
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.AbortRecordCommand_InProgress;
                                    break;
                                #endregion <<   case Record_Status.Error_Initializing <<
                                #region    >>   case Record_Status.Error_StartRecord    
                                // Same pattern as Error_Initializing: an optional message while no
                                // monitoring mode is active, then the abort step.
                                case eRecordControl_RecordStatus.Error_StartRecord:                 //  -3
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                    {    
                                        MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_StartRecord", "Start der Aufnahme in den Geräten ist fehlgeschlagen\r\nAufnahme wird abgebrochen"),                                                        
                                                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.AbortRecordCommand_InProgress;
                                    break;
                                #endregion <<   case Record_Status.Error_StartRecord <<
                                #region    >>   case Record_Status.Error_AbortRecord
                                // Terminal error for the abort. It informs the user when
                                // monitoring is off, asks the devices for their status, and resets
                                // the loop to Monitoring with mode NoRecord.
                                case eRecordControl_RecordStatus.Error_AbortRecord:                 //  -12
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                        MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_AbortRecord", "Abbruch der Aufnahme in den Geräte ist fehlgeschlagen\r\n") +
                                                        PlugInModule.Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden"),
                                                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // The status request is made on a best-effort basis. An
                                    // exception is traced and the reset below still runs.
                                    try
                                    {
                                        oMultiSequenz.RequestRecordStatus();
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 1 - Exception - " + e.ToString());
                                    }
                                    // The mode reset to NoRecord means a new cycle needs a
                                    // monitoring mode or a mode change request before Undefined is
                                    // entered again.
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                    m_eRecordControl_DoRecordMode = eDevice_RecordMode.NoRecord;
                                    lock (m_oRecordControl_ThreadLock) { m_bRecordControl_ArchivationInProgress = false; }
                                    // Runs last, after the status and flag have been reset.
                                    CheckNetworkCommunicationError();
                                    break;
                                #endregion <<   case Record_Status.Error_AbortRecord <<

                                #region >>> OK >> case Record_Status.Error_DownloadRecord:
                                // Same reset sequence as Error_AbortRecord, but with
                                // download-specific message text.
                                case eRecordControl_RecordStatus.Error_DownloadRecord:                //  -8
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                        MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_DownloadRecord", "Herunterladen der Aufnahme von den Geräten ist fehlgeschlagen"),
                                                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    try
                                    {
                                        oMultiSequenz.RequestRecordStatus();
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 2 - Exception - " + e.ToString());
                                    }
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                    m_eRecordControl_DoRecordMode = eDevice_RecordMode.NoRecord;
                                    lock (m_oRecordControl_ThreadLock) { m_bRecordControl_ArchivationInProgress = false; }
                                    CheckNetworkCommunicationError();
                                break;
                                #endregion <<<< OK << case Record_Status.Error_DownloadRecord <<
                            
                                #region    >>   case Record_Status.Error_ArchivateRecord:  
                                // Reset after a failed archive. No status request is sent to the
                                // devices, unlike the other reset states.
                                case eRecordControl_RecordStatus.Error_ArchivateRecord:             //  -10
                                    iWaitTime = 300;
                                    iDisplayUpdateTime = 0;
                                    if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.NoRecord)
                                        MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_ArchivateRecord", "Fehler bei 'Aufnahme wird archiviert'"),
                                                        PlugInModule.Translate("DialogTitle.Error", "Fehler"),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Monitoring;
                                    m_eRecordControl_DoRecordMode = eDevice_RecordMode.NoRecord;
                                    lock (m_oRecordControl_ThreadLock) { m_bRecordControl_ArchivationInProgress = false; }
                                    CheckNetworkCommunicationError();
                                    break;
                                #endregion << case Record_Status.Error_ArchivateRecord <<
                            }
                        }

                        // The stop flag is read again before the periodic work, so a stop request
                        // skips the status request, the display event and the sleep.
                        lock (m_oRecordControl_ThreadLock) { bIsThreadStop = m_bRecordControl_ThreadStop; }
                        if (bIsThreadStop == false)
                        {
                            // Example: waiting at 50 ms per pass, the counter goes over 5000 on
                            // the 101st pass (5050). At 300 ms it does so on the 17th pass (5100).
                            // The counter sums the configured waits, not the measured time.
                            if (iRecordControl_ArchivationInProgress_Working > 5000)
                            {
                                iRecordControl_ArchivationInProgress_Working = 0;

                                // Logs which state had stalled before the status request is sent.
                                // The counter has already been reset, so the next request comes
                                // only after another 5000 ms of waiting.
                                Trace.WriteLine("RecordControl: ActiveRequestRecordStatus in state " +
                                    m_eRecordControl_DoRecordStatus.ToString());
                                try
                                {
                                    oMultiSequenz.RequestRecordStatus();
                                }
                                catch (Exception e)
                                {
                                    Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 3 - Exception - " + e.ToString());
                                }
                            }
                            // States that set the countdown to 0 raise the event on every pass.
                            // Monitoring states reach 0 after ten decrements of 10.
                            if (iDisplayUpdateTime <= 0)
                            {
                                iDisplayUpdateTime = 100;
                                // The arguments carry the record mode, monitoring mode and status
                                // as they stand after this pass's switch.
                                RecordControlDisplayUpdate_Raise(this, new RecordControlStatusEventArgs(m_eRecordControl_DoRecordMode, m_eRecordControl_DoMonitoringMode, m_eRecordControl_DoRecordStatus, false)); 
                                // Every display event lengthens this pass's sleep by 100 ms. For
                                // example, a 300 ms wait becomes 400 ms, and the idle 600 ms
                                // becomes 700 ms.
                                iWaitTime += 100;
                            }
                        }
                        // A wait of 0 or less skips the sleep. Sleep can be cut short by
                        // Thread.Interrupt, which is handled by the ThreadInterruptedException
                        // catch below.
                        if ((bIsThreadStop == false) && (iWaitTime > 0))
                            Thread.Sleep(iWaitTime);

                        // Change requests are applied after the sleep and under the lock. This
                        // keeps the mode, monitoring mode and status from changing in the middle
                        // of a switch pass.
                        lock (m_oRecordControl_ThreadLock)
                        {
                            bIsThreadStop = m_bRecordControl_ThreadStop;
                            if (bIsThreadStop == false)
                            {
                                // A request takes effect only if its flag is set and the value
                                // differs from the current one. An equal value is dropped without
                                // a trace line.
                                if ((m_bRecordControl_DoRecordMode_ChangeRequest) && (m_eRecordControl_DoRecordMode != m_eRecordControl_DoRecordMode_ChangeRequest))
                                {
                                    Trace.WriteLine("%%% RecordControl_WorkerThread: Mode change from: " + m_eRecordControl_DoRecordMode.ToString() + " to " + m_eRecordControl_DoRecordMode_ChangeRequest.ToString());
                                    m_eRecordControl_DoRecordMode = m_eRecordControl_DoRecordMode_ChangeRequest;
                                }
                                // The flag is cleared in every case, so a request is applied at
                                // most once, even when it changed nothing.
                                m_bRecordControl_DoRecordMode_ChangeRequest = false;

                                if ((m_bRecordControl_DoMonitoringMode_ChangeRequest) && (m_eRecordControl_DoMonitoringMode != m_eRecordControl_DoMonitoringMode_ChangeRequest))
                                {
                                    Trace.WriteLine("%%% RecordControl_WorkerThread: Monitor change from: " + m_eRecordControl_DoMonitoringMode.ToString() + " to " + m_eRecordControl_DoMonitoringMode_ChangeRequest.ToString());
                                    m_eRecordControl_DoMonitoringMode = m_eRecordControl_DoMonitoringMode_ChangeRequest;
                                }
                                m_bRecordControl_DoMonitoringMode_ChangeRequest = false;

                                // Applied last, so a requested status overrides whatever the
                                // switch chose on this pass, using the mode values updated just
                                // above.
                                if ((m_bRecordControl_DoRecordStatus_ChangeRequest) && (m_eRecordControl_DoRecordStatus != m_eRecordControl_DoRecordStatus_ChangeRequest))
                                {
                                    Trace.WriteLine("%%% RecordControl_WorkerThread: Set Record Status from: " + m_eRecordControl_DoRecordStatus.ToString() + " to " + m_eRecordControl_DoRecordStatus_ChangeRequest.ToString());
                                    m_eRecordControl_DoRecordStatus = m_eRecordControl_DoRecordStatus_ChangeRequest;
                                }
                                m_bRecordControl_DoRecordStatus_ChangeRequest = false;
                            }
                        }
                    }
                    catch (ThreadInterruptedException e)
                    {
                        // An interrupt ends the current pass early. The stop flag is read again,
                        // so the interrupt stops the loop only if a stop was requested; otherwise
                        // polling carries on.
                        Trace.WriteLine("$$$ RecordControl_WorkerThread ThreadInterruptedException - Exception - " + e.Message);
                        lock (m_oRecordControl_ThreadLock) { bIsThreadStop = m_bRecordControl_ThreadStop; }
                    }
                    catch (Exception e)
                    {
                        // Any other exception is traced and the loop continues with the next pass.
                        // Any sleep or change request after the throwing statement is skipped for
                        // that pass.
                        Trace.WriteLine("$$$ RecordControl_WorkerThread General - Exception - " + e.Message);
                    }
                }
            }
            catch (ThreadAbortException e1)
            {
                // Thread.ResetAbort cancels the pending abort, so the exception is not raised
                // again when this catch block ends and the finally block runs normally.
                Thread.ResetAbort();
                // The message is the state object given to Thread.Abort, cast to a string.
                Trace.WriteLine("$$$ " + (string)e1.ExceptionState);
            }
            catch (ThreadInterruptedException e2)
            {
                Trace.WriteLine("$$$ " + e2.Message);
            }
            catch (Exception e3)
            {
                Trace.WriteLine("$$$ RecordControl_WorkerThread" + e3.Message);
            }
            finally
            {
                // Signals that the worker has ended, so code waiting on this event can go on.
                m_oRecordControl_AutoEventThreadFinished.Set();
                // Clears the stored thread reference last, once the loop has fully left its work.
                this.m_oRecordControl_WorkerThread = null;
            }
        }

        #endregion

        #endregion
    }
}
