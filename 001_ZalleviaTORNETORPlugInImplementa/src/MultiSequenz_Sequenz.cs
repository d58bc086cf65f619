/*
 * Treats the recorded data of all single sequences as one timeline. It finds the earliest and
 * latest recorded times, steps to the previous or next recorded time from a given point, aligns
 * the other sequences to the first one by their trigger, and trims data to the play range. It also
 * closes or deletes the sequences' devices through the device manager, combines the modified flag
 * with the list's, passes network-name and project-path notifications to each sequence's data
 * list, and builds copies of the instance. The min and max results feed the clamping in the
 * play-range setters.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// MultiSequenz ist das zentrale SequenzManagement des SBOX/M
    /// </summary>

    public partial class MultiSequenz
    {
        // Find SBOX with smallest timestamp
        public DateTime GetRecordData_MinTime()
        {
            // Returns DateTime.MinValue both when there is no list and when no sequence has
            // entries; the play setters rely on this so that an empty recording clamps nothing.
            if (m_oaSingleSequenzList == null) return DateTime.MinValue;

            DateTime MinTime = DateTime.MaxValue;
            DateTime ReadTime = MinTime;

            
            // SBOX lesen
            int iSBOX = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 0; iSBOXIndex < iSBOX; iSBOXIndex++)
            {
                SingleSequenz oSingleSequenz = (SingleSequenz)m_oaSingleSequenzList[iSBOXIndex];
                if (oSingleSequenz != null)
                {
                    // MinTime ermitteln
                    ReadTime = oSingleSequenz.SequenzDataList.GetMinTime();
                    // A sequence whose GetMinTime yields DateTime.MinValue is treated as empty and
                    // only traced. Example: sequences starting at 10:00:05 and 10:00:02 give
                    // 10:00:02.
                    if (ReadTime != System.DateTime.MinValue)
                    {
                        if (ReadTime < MinTime)
                        {
                            MinTime = ReadTime;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("GetMinTime: Sequenz hat keine Einträge");
                    }
                }
            }

            // MaxValue left here means no sequence contributed a time, and that case is mapped to
            // MinValue.
            if (MinTime == DateTime.MaxValue)
            {
                return DateTime.MinValue;
            }
            else
            {
                return MinTime;
            }

        }


        // Find SBOX with biggest timestamp
        public DateTime GetRecordData_MaxTime()
        {
            // Mirror image: returns DateTime.MaxValue with no list or no data, and otherwise the
            // latest end time across all sequences; ends of 10:01:00 and 10:01:30 give 10:01:30.
            if (m_oaSingleSequenzList == null) return DateTime.MaxValue;

            DateTime MaxTime = DateTime.MinValue;
            DateTime ReadTime = MaxTime;


            // SBOX lesen
            int iSBOX = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 0; iSBOXIndex < iSBOX; iSBOXIndex++)
            {
                SingleSequenz oSingleSequenz = (SingleSequenz)m_oaSingleSequenzList[iSBOXIndex];
                if (oSingleSequenz != null)
                {
                    // MaxTime ermitteln
                    ReadTime = oSingleSequenz.SequenzDataList.GetMaxTime();
                    if (ReadTime != System.DateTime.MaxValue)
                    {
                        if (ReadTime > MaxTime)
                        {
                            MaxTime = ReadTime;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("GetMaxTime: Sequenz hat keine Einträge");
                    }
                }
            }

            if (MaxTime == DateTime.MinValue)
            {
                return DateTime.MaxValue;
            }
            else
            {
                return MaxTime;
            }

        }


        // Find the previous existing timestamp of all SBOX
        public DateTime GetRecordData_PreviousExistingTime(DateTime oTimeFrom)
        {
            // The result is the latest time strictly before oTimeFrom among the candidates of all
            // sequences; PrevTime starts at MinValue and only grows.
            if (m_oaSingleSequenzList == null) return DateTime.MinValue;

            DateTime PrevTime = DateTime.MinValue;

            // SBOX lesen
            int iSBOX = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 0; iSBOXIndex < iSBOX; iSBOXIndex++)
            {
                SingleSequenz oSingleSequenz = (SingleSequenz)m_oaSingleSequenzList[iSBOXIndex];
                if (oSingleSequenz != null && oSingleSequenz.SequenzDataList != null && oSingleSequenz.SequenzDataList.Count > 0)
                {
                    // The entry the list returns for oTimeFrom is the candidate if it lies before
                    // oTimeFrom and beats the current best; otherwise the entry one index earlier
                    // is tried. Example: entries at 1 s, 2 s and 3 s with oTimeFrom at 2 s; if the
                    // lookup returns the 2 s entry, it is not earlier, so index 0 and 1 s become
                    // the candidate.
                    ISequenzData Sequenz = oSingleSequenz.SequenzDataList.GetSequenzData(oTimeFrom) as ISequenzData;

                    if (Sequenz != null)
                    {
                        // Bei exakt gleicher Zeit Prev auslesen
                        if (Sequenz.Time > PrevTime && Sequenz.Time < oTimeFrom)
                        {
                            PrevTime = Sequenz.Time;
                        }
                        else
                        {
                            // Is Time not equal, than read prev. Sequenz
                            int iIndex = 0;
                            iIndex = oSingleSequenz.SequenzDataList.IndexOf(Sequenz);
                            iIndex--;

                            if (iIndex >= 0 && iIndex < oSingleSequenz.SequenzDataList.Count)
                            {
                                Sequenz = oSingleSequenz.SequenzDataList[iIndex] as ISequenzData;

                                if (Sequenz != null && Sequenz.Time > PrevTime && Sequenz.Time < oTimeFrom)
                                {
                                    PrevTime = Sequenz.Time;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Wenn keine Sequende irgendwo existiert, dann die min und max Wert der Sequenz prüfen
                        DateTime MinSequenzTime = oSingleSequenz.SequenzDataList.GetMinTime();
                        // Without a matching entry, the list's own minimum and maximum times are
                        // the only candidates from this sequence.
                        if (MinSequenzTime > PrevTime && MinSequenzTime < oTimeFrom)
                        {
                            PrevTime = MinSequenzTime;
                        }

                        DateTime MaxSequenzTime = oSingleSequenz.SequenzDataList.GetMaxTime();
                        if (MaxSequenzTime > PrevTime && MaxSequenzTime < oTimeFrom)
                        {
                            PrevTime = MaxSequenzTime;
                        }
                    }
                }
            }

            // When nothing earlier is found, the input time is returned unchanged, so a caller
            // stepping backwards stays where it is and does not receive MinValue.
            if (PrevTime == DateTime.MinValue)
            {
                return oTimeFrom;
            }
            else
            {
                return PrevTime;
            }
        }


        // Find SBOX with next biggiest timestamp
        public DateTime GetRecordData_NextExistingTime(DateTime oTimeFrom)
        {
            // Mirror of the previous-time search. The result is the earliest time strictly after
            // oTimeFrom among all sequences. When the lookup hit is not later, the entry after it
            // is tried, and oTimeFrom itself is returned when nothing later exists.
            if (m_oaSingleSequenzList == null) return DateTime.MaxValue;

            DateTime NextTime = DateTime.MaxValue;

            // SBOX lesen
            int iSBOX = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 0; iSBOXIndex < iSBOX; iSBOXIndex++)
            {
                SingleSequenz oSingleSequenz = (SingleSequenz)m_oaSingleSequenzList[iSBOXIndex];
                if (oSingleSequenz != null && oSingleSequenz.SequenzDataList != null && oSingleSequenz.SequenzDataList.Count > 0)
                {
                    ISequenzData Sequenz = oSingleSequenz.SequenzDataList.GetSequenzData(oTimeFrom) as ISequenzData;
                    if (Sequenz != null)
                    {
                        // Bei exakt gleicher Zeit Next auslesen
                        if (Sequenz.Time < NextTime && Sequenz.Time > oTimeFrom)
                        {
                            NextTime = Sequenz.Time;
                        }
                        else
                        {
                            // Is Time not equal, than read next Sequenz
                            int iIndex = 0;
                            iIndex = oSingleSequenz.SequenzDataList.IndexOf(Sequenz);
                            // Example: entries at 1 s, 2 s and 3 s with oTimeFrom at 2 s; if the
                            // lookup hit is the 2 s entry, index 2 and 3 s become the candidate.
                            iIndex++;

                            if (iIndex >= 0 && iIndex < oSingleSequenz.SequenzDataList.Count)
                            {
                                Sequenz = oSingleSequenz.SequenzDataList[iIndex] as ISequenzData;

                                if (Sequenz != null && Sequenz.Time < NextTime && Sequenz.Time > oTimeFrom)
                                {
                                    NextTime = Sequenz.Time;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Wenn keine Sequende irgendwo existiert, dann die min und max Wert der Sequenz prüfen
                        DateTime MinSequenzTime = oSingleSequenz.SequenzDataList.GetMinTime();
                        if (MinSequenzTime < NextTime && MinSequenzTime > oTimeFrom)
                        {
                            NextTime = MinSequenzTime;
                        }

                        DateTime MaxSequenzTime = oSingleSequenz.SequenzDataList.GetMaxTime();
                        if (MaxSequenzTime < NextTime && MaxSequenzTime > oTimeFrom)
                        {
                            NextTime = MaxSequenzTime;
                        }
                        
                    }
                }
            }

            if (NextTime == DateTime.MaxValue)
            {
                return oTimeFrom;
            }
            else
            {
                return NextTime;
            }
        }



        /// <summary>
        /// Aligns every other sequence to the trigger moment of the first one. A trigger time is
        /// the first entry's time minus its TimeSpan_TimeToTrigger, and each other sequence is
        /// shifted by the difference between its trigger time and the reference. Returns false with
        /// fewer than two sequences or when the first one yields no trigger.
        /// </summary>
        public bool ResyncRecordData_OneTrigger()
        {
            // Die MultiSequenz hat nur ein Gerät
            if (m_oaSingleSequenzList.Count < 2)
            {
                return false;
            }

            // Read Trigger from Device 0
            DateTime SBOX_TriggerTime = new DateTime(0);

            SingleSequenz oSingleSequenz = (SingleSequenz)this.m_oaSingleSequenzList[0];
            if (oSingleSequenz != null && oSingleSequenz.SequenzDataList != null && oSingleSequenz.SequenzDataList.Count > 0)
            {
                ISequenzData Sequenz = oSingleSequenz.SequenzDataList[0] as ISequenzData;
                if (Sequenz != null)
                {
                    SBOX_TriggerTime = Sequenz.Time - Sequenz.TimeSpan_TimeToTrigger;
                }
            }

            // A zero tick count, the start value above, means the first sequence supplied no
            // trigger, so nothing is shifted.
            if (SBOX_TriggerTime.Ticks == 0)
            {
                return false;
            }


            // Evaluate offset for SBOX_TriggerTime for other SBOXes
            int iSBOXCount = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 1; iSBOXIndex < iSBOXCount; iSBOXIndex++)
            {
                oSingleSequenz = (SingleSequenz)this.m_oaSingleSequenzList[iSBOXIndex];
                if (oSingleSequenz != null)
                {
                    System.TimeSpan oTimeOffsetSpan = new System.TimeSpan(0);

                    if (oSingleSequenz.SequenzDataList != null && oSingleSequenz.SequenzDataList.Count > 0)
                    {
                        ISequenzData Sequenz = oSingleSequenz.SequenzDataList[0] as ISequenzData;
                        if (Sequenz != null)
                        {
                            // Compare the time of signals in relation to the trigger-Signal
                            DateTime TriggerTime = Sequenz.Time - Sequenz.TimeSpan_TimeToTrigger;
                            // Example: reference trigger at 10:00:00; this sequence's first entry
                            // is at 10:00:07 with 5 s to trigger, which gives 10:00:02 and an
                            // offset of 2 s, so every entry here moves 2 s earlier. Sequences
                            // without entries keep a zero offset and are left alone.
                            oTimeOffsetSpan = TriggerTime - SBOX_TriggerTime;


                            // Adjust Data of SBOX to SBOX_TriggerTime
                            if (oTimeOffsetSpan.Ticks != 0)
                            {
                                for (int iIndex = 0; iIndex < oSingleSequenz.SequenzDataList.Count; iIndex++)
                                {
                                    Sequenz = oSingleSequenz.SequenzDataList[iIndex] as ISequenzData;
                                    if (Sequenz != null)
                                    {
                                        Sequenz.Time = Sequenz.Time - oTimeOffsetSpan;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // True once the reference trigger exists, even if some other sequences had no data to
            // shift.
            return true;
        }


        // Cut data to start/stop frame
        public void CutRecordData_ToStartStop()
        {
            // The play range is read through the properties, so the bounds are the values their
            // setters already clamped.
            DateTime TimeMin = this.Play_StartTime;
            DateTime TimeMax = this.Play_StopTime;


            // SBOX durchgehen
            int iSBOX = m_oaSingleSequenzList.Count;
            for (int iSBOXIndex = 0; iSBOXIndex < iSBOX; iSBOXIndex++)
            {
                SingleSequenz oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iSBOXIndex];

                if (oSingleSequenz != null && oSingleSequenz.SequenzDataList != null && oSingleSequenz.SequenzDataList.Count > 0)
                {
                    DateTime dtMin = oSingleSequenz.SequenzDataList.GetMinTime();
                    DateTime dtMax = oSingleSequenz.SequenzDataList.GetMaxTime();

                    // If TimeInterval not included, than cut off the endFrames
                    if (!(dtMin >= TimeMin && dtMax <= TimeMax))
                    {
                        // Lists lying wholly inside [start, stop] are skipped. Otherwise entries
                        // outside the inclusive range are removed, walking from the end so that
                        // RemoveAt never shifts an entry still to be visited. Entries that are not
                        // ISequenzData stay in place.
                        for (int iIndex = oSingleSequenz.SequenzDataList.Count - 1; iIndex >= 0; iIndex--)
                        {
                            ISequenzData Sequenz = oSingleSequenz.SequenzDataList[iIndex] as ISequenzData;

                            if (Sequenz != null)
                            {
                                if (!(Sequenz.Time >= TimeMin && Sequenz.Time <= TimeMax))
                                {
                                    oSingleSequenz.SequenzDataList.RemoveAt(iIndex);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Close this instance.
        /// </summary>
        public void CloseMultiSequenz()
        {
            // Walking last to first, each sequence's device is closed through the device manager
            // and the sequence is then disposed. A failing close is ignored so the remaining
            // sequences are still handled. Disposed sequences stay in the list, and with no device
            // manager nothing is closed or disposed.
            if (m_oaSingleSequenzList == null) return;


            SingleSequenz oSingleSequenz = null;
            for (int iIndex = m_oaSingleSequenzList.Count - 1; iIndex >= 0; iIndex--)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                if (oSingleSequenz != null && m_oDeviceManager != null)
                {
                    try
                    {
                        m_oDeviceManager.CloseDevice(oSingleSequenz.Device);
                    }
                    catch
                    {
                        // nop
                    }

                    oSingleSequenz.Dispose();
                    oSingleSequenz = null;
                }
            }
        }

        /// <summary>
        /// Delete this instance.
        /// </summary>
        public void DeleteMultiSequenz()
        {
            // Same walk as CloseMultiSequenz, except that the device manager deletes each device
            // instead of closing it.
            if (m_oaSingleSequenzList == null) return;


            SingleSequenz oSingleSequenz = null;
            for (int iIndex = m_oaSingleSequenzList.Count - 1; iIndex >= 0; iIndex--)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                if (oSingleSequenz != null && m_oDeviceManager != null)
                {
                    try
                    {
                        m_oDeviceManager.DeleteDevice(oSingleSequenz.Device);
                    }
                    catch
                    {
                        // nop
                    }

                    oSingleSequenz.Dispose();
                    oSingleSequenz = null;
                }
            }
        }


        // Set Modified flag, when some elements contain changes
        private bool m_bModifiedFlag = false;

        public bool ModifiedFlag
        {
            get 
            {
                bool bIsModified = false;
                // The list's flag is folded into this one and latched: once the list has reported
                // a change, this instance stays modified even if the list flag is cleared later on
                // its own. Only the setter resets both.
                if (m_oaSingleSequenzList != null && m_oaSingleSequenzList.ModifiedFlag) bIsModified = true;
                if (bIsModified) m_bModifiedFlag = true;

                return m_bModifiedFlag; 
            }
            set 
            {
                // Setting a value writes it to this flag and to the list's flag, so false clears
                // both and true marks both.
                m_bModifiedFlag = value;
                if (m_oaSingleSequenzList != null) m_oaSingleSequenzList.ModifiedFlag = value;
            }
        }



        // Before Network Name is changed
        public bool BeforeNetworkNameChanged(string strName)
        {
            // Every sequence's data list is asked, even after one refuses, and the result is false
            // if any refused. Null entries are skipped; the three methods below use the same
            // pattern.
            bool bReturn = true;

            if (m_oaSingleSequenzList == null) return bReturn;

            SingleSequenz oSingleSequenz = null;
            for (int iIndex = 0; iIndex < m_oaSingleSequenzList.Count; iIndex++)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                if (oSingleSequenz != null && !oSingleSequenz.SequenzDataList.BeforeNetworkNameChanged(strName)) bReturn = false;
            }

            return bReturn;
        }

        // After Network Name is changed
        public bool NetworkNameChanged(string strName)
        {
            bool bReturn = true;

            if (m_oaSingleSequenzList == null) return bReturn;

            SingleSequenz oSingleSequenz = null;
            for (int iIndex = 0; iIndex < m_oaSingleSequenzList.Count; iIndex++)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                if (oSingleSequenz != null && !oSingleSequenz.SequenzDataList.NetworkNameChanged(strName)) bReturn = false;
            }

            return bReturn;
        }


        // Before ProjectPath Access
        public bool BeforeProjectPathChanged(string strName)
        {
            bool bReturn = true;

            if (m_oaSingleSequenzList == null) return bReturn;

            SingleSequenz oSingleSequenz = null;
            for (int iIndex = 0; iIndex < m_oaSingleSequenzList.Count; iIndex++)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                // Here the data lists are asked without the name argument.
                if (oSingleSequenz != null && !oSingleSequenz.SequenzDataList.BeforeProjectPathChanged()) bReturn = false;
            }

            return bReturn;
        }

        // After ProjectPath Access
        public bool ProjectPathChanged(string strName)
        {
            bool bReturn = true;

            if (m_oaSingleSequenzList == null) return bReturn;

            SingleSequenz oSingleSequenz = null;
            for (int iIndex = 0; iIndex < m_oaSingleSequenzList.Count; iIndex++)
            {
                oSingleSequenz = (SingleSequenz) m_oaSingleSequenzList[iIndex];
                if (oSingleSequenz != null && !oSingleSequenz.SequenzDataList.ProjectPathChanged(strName)) bReturn = false;
            }

            return bReturn;
        }




        #region ICloneable Members

        public object Clone()
        {
            return Clone(true);
        }

        public object Clone(bool bIncludeRecordData)
		{
            // The copy gets the list and device manager produced by their own Clone methods and
            // shares the plug-in module reference. Values are copied through the public setters,
            // so start, stop and marker are clamped against the cloned data and the selected index
            // is checked against the cloned list. Each changed value marks the copy modified. The
            // display control is not carried over.
            MultiSequenz oNewMultiSequenz = new MultiSequenz(this.PlugInModule, (SingleSequenzList)this.m_oaSingleSequenzList.Clone(), (DeviceManager)this.m_oDeviceManager.Clone());

            oNewMultiSequenz.MultiSequenzName              = this.MultiSequenzName;
            oNewMultiSequenz.MultiSequenzRemark            = this.MultiSequenzRemark;
            oNewMultiSequenz.Play_SelectedSingleSequenzIndex        = this.Play_SelectedSingleSequenzIndex;
            oNewMultiSequenz.Play_StartTime                = this.Play_StartTime;
            oNewMultiSequenz.Play_StopTime                 = this.Play_StopTime;
            oNewMultiSequenz.Play_MarkerTime               = this.Play_MarkerTime;
            oNewMultiSequenz.Play_SpeedShift_TimeSpan      = this.Play_SpeedShift_TimeSpan;
            oNewMultiSequenz.Play_ManagerCtrl              = null;

		    return oNewMultiSequenz;
		}

        #endregion
    }
}
