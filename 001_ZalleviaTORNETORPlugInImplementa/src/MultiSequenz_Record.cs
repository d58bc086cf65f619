/*
 * Coordinates recording across all devices of the multi-sequence. InitializeRecord clears the
 * recorded data and configures every device, passing the first device's network address as master.
 * StartRecord then starts each device, DownloadRecord fetches the data, and AbortRecord or
 * StopRecord end a run. A recording flag, read and written under a lock on the instance, tells
 * whether a run is active, and RecordingStateChanged fires whenever it flips. A failure during
 * initialize or start calls AbortRecord, which clears the flag and sends an abort to every device.
 */
using System;
using System.Net;
using System.Diagnostics;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// MultiSequenz ist das zentrale RecordManagement des SBOX/M
    /// </summary>
    public partial class MultiSequenz
    {
        // Record-Flag
        protected bool     m_bIsRecordingFlag     = false;
        
        /// <summary>
        /// The event fires only when the value actually changes, and it is raised after the lock is
        /// released, so handlers run without the lock held.
        /// </summary>
        public void SetRecordingFlag(bool bIsRecording)
        {
            bool bIsRecFlag;

            lock (this)
            {
                bIsRecFlag = this.m_bIsRecordingFlag;
            }

            if (bIsRecFlag != bIsRecording)
            {
                lock (this)
                {
                    this.m_bIsRecordingFlag = bIsRecording;
                }
                OnRecordingStateChanged(this, null);
            }
        }

        public bool IsMultiSequenzRecording
        {
            get 
            {
                bool bIsRecFlag;

                lock (this)
                {
                    bIsRecFlag = m_bIsRecordingFlag; 
                }

                return bIsRecFlag; 
            }
        }


        // Notification
        public event EventHandler           RecordingStateChanged;

        protected void OnRecordingStateChanged(object sender, EventArgs e)
        {
            if (RecordingStateChanged != null) RecordingStateChanged(sender, e);
        }
        


        // Record-Modus festlegen, Flag setzen, SingleSequenzen initialisieren
        public bool InitializeRecord(eDevice_RecordMode eRecordMode)
        {
            // Without a list nothing is configured and the recording flag stays as it was.
            if (m_oaSingleSequenzList == null) return false;


            // Set Flag
            SetRecordingFlag(true);


            // Einträge der SingleSequenzen löschen
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                // Data of every single sequence is discarded before the devices are configured, so
                // a failed initialization still leaves the lists empty.
                oSingleSequenz.SequenzDataList.Clear();
            }


            // Use first device as master
            IPAddress oIP_MasterDevice = new IPAddress(0);

            // The master address comes from the first list entry only. If that entry has no
            // device, or the cast or parse throws, the error is traced and the address built from
            // 0 above is passed to all devices.
            if (m_oaSingleSequenzList.Count >0)
            {
                try
                {
                    SingleSequenz oSingleSequenz = (SingleSequenz)m_oaSingleSequenzList[0];
                    if (oSingleSequenz.Device != null)
                    {
                        oIP_MasterDevice = IPAddress.Parse(((IDevice_NetworkProperties) oSingleSequenz.Device).DeviceNetwork_Address); 
                    }
                }
                catch (Exception oExp)
                {
                    Trace.WriteLine("InitializeRecord: " + oExp.Message);
                }
            }

        
            // Neu konfigurieren starten
            bool bIsStartOk = true;
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                if (oSingleSequenz.Device != null)
                {
                    // After the first device that returns false or throws, the loop keeps running
                    // but initializes no further devices.
                    if (bIsStartOk)
                    {
                        try
                        {
                            if (!oSingleSequenz.Device.InitializeRecord(eRecordMode, oIP_MasterDevice))
                            {
                                bIsStartOk = false;
                            }
                        }
                        catch (Exception oExp)
                        {
                            Trace.WriteLine(oExp.ToString());
                            bIsStartOk = false;
                        }
                    }
                }
            }


            if (!bIsStartOk)
            {
                // AbortRecord clears the recording flag again and sends an abort to every device,
                // including devices that were never initialized.
                AbortRecord();
                return false;
            }


            return true;
        }

        // Aufnahme auf allen Geräten starten
        public bool StartRecord(eDevice_RecordMode eRecordMode)
        {
            if (m_oaSingleSequenzList == null) return false;


            // Set Flag
            SetRecordingFlag(true);


            // Aufnahme starten
            bool bIsStartOk = true;
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                if (oSingleSequenz.Device != null)
                {
                    if (bIsStartOk)
                    {
                        try
                        {
                            // Same rule as initialization: the first refusal or exception stops
                            // later devices from being started and leads to a full abort.
                            if (!oSingleSequenz.Device.StartRecord(eRecordMode))
                            {
                                bIsStartOk = false;
                            }
                        }
                        catch
                        {
                            bIsStartOk = false;
                        }
                    }
                }
            }


            if (!bIsStartOk)
            {
                AbortRecord();
                return false;
            }


            return true;
        }

        // Stop (ohne Daten zu laden)
        public bool StopRecord()
        {
            // Reset Flag
            SetRecordingFlag(false);
            // Only the flag is cleared; no device method is called here.
            return true;
        }
        // Aufname stoppen und Daten holen
        public bool DownloadRecord()
        {
            if (m_oaSingleSequenzList == null) return false;


            // Daten laden
            bool bIsDownloadOk = true;
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                if (oSingleSequenz.Device != null)
                {
                    // Devices after a failed download are skipped. The method returns false
                    // if any download failed or threw.
                    if (bIsDownloadOk)
                    {
                        try
                        {
                            if (!oSingleSequenz.Device.RecordDownloadData())
                            {
                                bIsDownloadOk = false;
                            }
                        }
                        catch
                        {
                            bIsDownloadOk = false;
                        }
                    }
                }
            }


            // Reset Flag
            SetRecordingFlag(false);


            // The recording flag is already cleared at this point, even when a download failed.
            return bIsDownloadOk;
        }

        // Stop ohne Datentransfer
        public bool AbortRecord()
        {
            if (m_oaSingleSequenzList == null) return false;


            // Reset Flag
            SetRecordingFlag(false);


            // Aufnahme abbrechen
            bool bIsAbortOk = true;
            // Unlike start and initialize, the abort goes to every device even after one fails.
            // The result is false if any device returned false or threw.
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                if (oSingleSequenz.Device != null)
                {
                    try
                    {
                        if (!oSingleSequenz.Device.AbortRecord())
                        {
                            bIsAbortOk = false;
                        }
                    }
                    catch
                    {
                        bIsAbortOk = false;
                    }
                }
            }

            return bIsAbortOk;
        }
        
        // Request Recordingstatus
        public bool RequestRecordStatus()
        {
            if (m_oaSingleSequenzList == null) return false;

            bool bIsRequestStatusOk = true;
            // Status is requested from every device regardless of earlier failures. False only
            // says that at least one request failed or threw, not which one.
            foreach (SingleSequenz oSingleSequenz in m_oaSingleSequenzList)
            {
                if (oSingleSequenz.Device != null)
                {
                    try
                    {
                        if (!oSingleSequenz.Device.RequestRecordStatus())
                        {
                            bIsRequestStatusOk = false;
                        }
                    }
                    catch
                    {
                        bIsRequestStatusOk = false;
                    }
                }
            }

            return bIsRequestStatusOk;
        }
    }
}
