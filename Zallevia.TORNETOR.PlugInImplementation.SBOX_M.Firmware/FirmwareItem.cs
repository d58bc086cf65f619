/*
 * Models one firmware package for a device: release metadata, English and German info texts, the
 * hardware versions, software IDs and unique IDs it applies to, and an ordered list of firmware
 * steps. All of these are persisted through ISerializable as name-keyed values. The item takes its
 * connection and flash table from the owning FirmwareList, which also serves as the device shell.
 * Backup builds steps by importing block contents from the connected device, and Download replays
 * the step list to the device in six phases, finishing each phase over every step before starting
 * the next. A deserialized item has no owning list until Initialize is called, so both operations
 * need that call first.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
    // Types
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

    /// <summary>
    /// Firmware package whose metadata and step list travel through custom serialization, while its
    /// connection context comes from the owning FirmwareList.
    /// </summary>
    [Serializable]
    public class FirmwareItem : ISerializable
    {
        /// <summary>
        /// Owning list, used both as flash table source and as device shell. It is not serialized,
        /// so it stays null after deserialization until Initialize sets it.
        /// </summary>
        protected FirmwareList m_oaFirmwareList;

        /// <summary>
        /// Result of the last Download: 0 on success, 1 to 10 naming the check or phase that
        /// failed, and -1 when an exception was caught. Not serialized.
        /// </summary>
        private int m_iErrorDownloadFirmwareErrorCode;
        /// <summary>
        /// Detail for the error code: the failing step index for codes 5 to 10, the rejected start
        /// step for code 1, and 0 otherwise.
        /// </summary>
        private int m_iErrorDownloadFirmwareErrorInfo;

        public FirmwareItem(FirmwareList oaFirmwareList)
        {
            this.m_oaFirmwareList = oaFirmwareList;
        }

        public FirmwareList FirmwareList
        {
        get { return this.m_oaFirmwareList; }
        }

        /// <summary>
        /// Attaches or replaces the owner. This is required after deserialization, because the
        /// serialization constructor never sets the owner, and without it FlashTableList is null
        /// and Backup and Download fail their first checks.
        /// </summary>
        public void Initialize(FirmwareList oaFirmwareList)
        {
            this.m_oaFirmwareList = oaFirmwareList;
        }

        /// <summary>
        /// Called by the formatter. Field initializers have already run when Deserialize overwrites
        /// each field, and the Deserialize result is discarded, so an item with missing keys is
        /// still constructed with fallback values.
        /// </summary>
        protected FirmwareItem(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Deserialize(oSerInfo, oStrmContext);
        }

        ~FirmwareItem()
        {
            this.Dispose();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Reads every key in its own try block, so one missing or mistyped entry only logs, stores
        /// a fallback and clears the result while the remaining keys still load. For example, a
        /// stream lacking SupportedUniqueIDs yields an empty long array with everything else intact
        /// and returns false. The text fallbacks here are empty strings, not the "unnamed" or
        /// placeholder defaults that new items get.
        /// </summary>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bReturn = true;

            try
            {
                this.m_oReleaseDate = oSerInfo.GetDateTime("ReleaseDate");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                // A missing date becomes the time of loading, so the value can differ from one
                // load to the next.
                this.m_oReleaseDate = System.DateTime.Now;
                bReturn = false;
            }

            try
            {
                this.m_oReleaseVersion = (Version)oSerInfo.GetValue("ReleaseVersion", typeof(Version));
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_oReleaseVersion = new Version(0, 0, 0, 0);
                bReturn = false;
            }

            try
            {
                this.m_strReleaseInfo = oSerInfo.GetString("ReleaseInfo");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_strReleaseInfo = "";
                bReturn = false;
            }

            try
            {
                this.m_strShortInfoText_EN = oSerInfo.GetString("ShortInfoText_EN");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_strShortInfoText_EN = "";
                bReturn = false;
            }

            try
            {
                this.m_strLongInfoText_EN = oSerInfo.GetString("LongInfoText_EN");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_strLongInfoText_EN = "";
                bReturn = false;
            }

            try
            {
                this.m_strShortInfoText_DE = oSerInfo.GetString("ShortInfoText_DE");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_strShortInfoText_DE = "";
                bReturn = false;
            }

            try
            {
                this.m_strLongInfoText_DE = oSerInfo.GetString("LongInfoText_DE");
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_strLongInfoText_DE = "";
                bReturn = false;
            }

            try
            {
                // A null or missing collection is replaced by an empty one, which keeps
                // SupportedHardwareVersions non-null for callers that add to it.
                this.m_oaSupportedHardwareVersions = (StringCollection)oSerInfo.GetValue("SupportedHardwareVersions", typeof(StringCollection));
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_oaSupportedHardwareVersions = new StringCollection();
                bReturn = false;
            }

            try
            {
                this.m_iaSupportedSoftwareIDs = (int[])oSerInfo.GetValue("SupportedSoftwareIDs", typeof(int[]));
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_iaSupportedSoftwareIDs = new int[0];
                bReturn = false;
            }

            try
            {
                // The step list is read as a whole object, so each step type inside must itself be
                // serializable for this to succeed.
                this.m_oaFirmwareStepList = (FirmwareStepList)oSerInfo.GetValue("FirmwareStepList", typeof(FirmwareStepList));
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_oaFirmwareStepList = new FirmwareStepList();
                bReturn = false;
            }

            try
            {
                this.m_laSupportedUniqueIDs = (long[])oSerInfo.GetValue("SupportedUniqueIDs", typeof(long[]));
            }
            catch (SerializationException e)
            {
                Trace.WriteLine(e.ToString());
                this.m_laSupportedUniqueIDs = new long[0];
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Writes the same eleven keys that Deserialize reads, and the names must match exactly or
        /// loading falls back per field. The owner and the download error fields are not written.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("ReleaseDate", this.m_oReleaseDate);
            oSerInfo.AddValue("ReleaseVersion", this.m_oReleaseVersion);
            oSerInfo.AddValue("ReleaseInfo", this.m_strReleaseInfo);
            oSerInfo.AddValue("ShortInfoText_EN", this.m_strShortInfoText_EN);
            oSerInfo.AddValue("LongInfoText_EN", this.m_strLongInfoText_EN);
            oSerInfo.AddValue("ShortInfoText_DE", this.m_strShortInfoText_DE);
            oSerInfo.AddValue("LongInfoText_DE", this.m_strLongInfoText_DE);
            oSerInfo.AddValue("SupportedHardwareVersions", this.m_oaSupportedHardwareVersions);
            oSerInfo.AddValue("SupportedSoftwareIDs", this.m_iaSupportedSoftwareIDs);
            oSerInfo.AddValue("FirmwareStepList", this.m_oaFirmwareStepList);
            oSerInfo.AddValue("SupportedUniqueIDs", this.m_laSupportedUniqueIDs);
        }

        /// <summary>
        /// ISerializable entry point; an override that adds its own values has to call this to keep
        /// the base keys.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Null whenever there is no owner, which is what Backup and Download test before touching
        /// flash blocks.
        /// </summary>
        public FlashTableList FlashTableList
        {
        get
        {
            if (this.FirmwareList != null)
            {
                return this.FirmwareList.FlashTableList;
            }
            return null;
        }
        }

        /// <summary>
        /// Reads the owner directly without the null check FlashTableList uses, so it throws
        /// NullReferenceException when no owner is attached.
        /// </summary>
        public long UniqueID
        {
            get { return this.m_oaFirmwareList.ConnectedDevice_UniqueID; }
        }

        private DateTime m_oReleaseDate = DateTime.Now;
        public DateTime ReleaseDate
        {
            get { return this.m_oReleaseDate; }
            set { this.m_oReleaseDate = value; }
        }

        private string m_strReleaseInfo = "";
        public string ReleaseInfo
        {
            get { return this.m_strReleaseInfo; }
            set { this.m_strReleaseInfo = value; }
        }

        private Version m_oReleaseVersion = new Version(0, 0, 0, 0);
        public Version ReleaseVersion
        {
            get { return this.m_oReleaseVersion; }
            set { this.m_oReleaseVersion = value; }
        }

        /// <summary>
        /// The "unnamed" and placeholder defaults apply only to items built with the public
        /// constructor; deserialized items get stored or empty text.
        /// </summary>
        private string m_strShortInfoText_EN = "unnamed";
        public string ShortInfoText_EN
        {
            get { return this.m_strShortInfoText_EN; }
            set { this.m_strShortInfoText_EN = value; }
        }

        private string m_strLongInfoText_EN = "Please enter detailed description, e.g. Changes, BugFix";
        public string LongInfoText_EN
        {
            get { return this.m_strLongInfoText_EN; }
            set { this.m_strLongInfoText_EN = value; }
        }

        private string m_strShortInfoText_DE = "unnamed";
        public string ShortInfoText_DE
        {
            get { return this.m_strShortInfoText_DE; }
            set { this.m_strShortInfoText_DE = value; }
        }

        private string m_strLongInfoText_DE = "Please enter detailed description, e.g. Changes, BugFix";
        public string LongInfoText_DE
        {
            get { return this.m_strLongInfoText_DE; }
            set { this.m_strLongInfoText_DE = value; }
        }

        private StringCollection m_oaSupportedHardwareVersions = new StringCollection();
        /// <summary>
        /// Getter only, but the returned collection is the live field, so callers fill it in place.
        /// </summary>
        public StringCollection SupportedHardwareVersions { get { return this.m_oaSupportedHardwareVersions; } }

        private int[] m_iaSupportedSoftwareIDs = new int[0];
        public int[] SupportedSoftwareIDs
        {
            get { return this.m_iaSupportedSoftwareIDs; }
            set { this.m_iaSupportedSoftwareIDs = value; }
        }

        private long[] m_laSupportedUniqueIDs = new long[0];
        public long[] SupportedUniqueIDs
        {
            get { return this.m_laSupportedUniqueIDs; }
            set { this.m_laSupportedUniqueIDs = value; }
        }

        /// <summary>
        /// Getter only; Backup appends to this same instance, and Download walks it by index.
        /// </summary>
        private FirmwareStepList m_oaFirmwareStepList = new FirmwareStepList();
        public FirmwareStepList FirmwareStepList
        {
            get { return this.m_oaFirmwareStepList; }
        }



        /// <summary>
        /// Fills FirmwareStepList with one step per backed-up flash or FRAM block and imports each
        /// block from the connected device. Needs a firmware list, a connected shell and a
        /// non-empty flash table. Steps are appended to the existing list, so each call adds to
        /// whatever the list already holds.
        /// </summary>
        public bool Backup(IProgressCallback itfProgressCallback)
        {
            if (this.FirmwareList == null)
            {
                return false;
            }
            // The owning list is assigned straight to IEShell, so the same object supplies both
            // the flash table and the device connection.
            IEShell oEShell = this.FirmwareList;
            if (oEShell == null || oEShell.State != EShell.eState.stConnected)
            {
                return false;
            }

            if (this.FlashTableList == null || this.FlashTableList.Count < 1)
            {
                return false;
            }

            // Entries of any storage type other than FLASH or FRAM fall through both branches and
            // produce no step.
            foreach (FlashTableList_Entry oFlashTableEntry in this.FlashTableList)
            {
                if (oFlashTableEntry.StorageType == eFlashTableList_EntryStorageType.FLASH)
                {
                    // Blocks at start address 0 and the four named boot, FPGA, directory and
                    // config blocks are left out of the backup; only the name is logged.
                    if (oFlashTableEntry.StartAddress == 0
                        || oFlashTableEntry.Name == "REDBOOT"
                        || oFlashTableEntry.Name == "BOOTFPGA"
                        || oFlashTableEntry.Name == "FIS DIRECTORY"
                        || oFlashTableEntry.Name == "ZALLEVIA CONFIG 0")
                    {
                        Trace.WriteLine("Ignoreb by Backup: " + oFlashTableEntry.Name);
                        continue;
                    }
                    
                    FirmwareStep_FlashBlock oFirmwareStep_FlashBlock = new FirmwareStep_FlashBlock();
                    oFirmwareStep_FlashBlock.Name = oFlashTableEntry.Name;
                    oFirmwareStep_FlashBlock.FlashBlock_StartAddress = oFlashTableEntry.StartAddress;
                    // Every backup step, flash or FRAM, uses the same RAM start address.
                    oFirmwareStep_FlashBlock.RAMStartAddress = 0xA1000000;
                    oFirmwareStep_FlashBlock.Remark = "Backup of Flash Block " + oFlashTableEntry.Name + " on " + System.DateTime.Now.ToString();
                    oFirmwareStep_FlashBlock.UseCurrentDevice_Data_ForCopy = false;

                    // The "ZALLEVIA CONFIG 1" step is marked to take bytes from the current
                    // device's block of the same name when written back. Three ranges are copied
                    // to identical offsets: 16 bytes at 0x0000 (0x00 to 0x0F), 204 bytes at 0x005C
                    // (0x5C to 0x127, since 92 + 204 = 296 = 0x128), and 4 bytes at 0x0168 (0x168
                    // to 0x16B). Bytes outside those ranges come from the backup.
                    if (oFirmwareStep_FlashBlock.Name == "ZALLEVIA CONFIG 1")
                    {
                        oFirmwareStep_FlashBlock.UseCurrentDevice_Data_ForCopy = true;
                        oFirmwareStep_FlashBlock.CurrentDevice_Name = oFirmwareStep_FlashBlock.Name;
                        FlashBlockCopyArgument oFlashBlockCopyArgument;
                        oFlashBlockCopyArgument = new FlashBlockCopyArgument(
                        0x0000, // source byte offset in current device flash block
                        16, // number of bytes to copy
                        0x0); // destination byte offset in this device flash block
                        oFirmwareStep_FlashBlock.FlashBlockCopyArgument_List.Add(oFlashBlockCopyArgument);


                        FlashBlockCopyArgument oFlashBlockCopyArgumentSwap;
                        oFlashBlockCopyArgumentSwap = new FlashBlockCopyArgument(
                        0x005C, // source byte offset in current device flash block
                        204, // number of bytes to copy
                        0x005C); // destination byte offset in this device flash block
                        oFirmwareStep_FlashBlock.FlashBlockCopyArgument_List.Add(oFlashBlockCopyArgumentSwap);
                        FlashBlockCopyArgument oFlashBlockCopyArgumentSwap2;
                        oFlashBlockCopyArgumentSwap2 = new FlashBlockCopyArgument(
                        0x0168, // source byte offset in current device flash block
                        4, // number of bytes to copy
                        0x0168); // destination byte offset in this device flash block
                        oFirmwareStep_FlashBlock.FlashBlockCopyArgument_List.Add(oFlashBlockCopyArgumentSwap2);


                    }


                    // The step is added before its data is imported, so when the import fails it
                    // stays in the list and the remaining entries are not processed.
                    this.FirmwareStepList.Add(oFirmwareStep_FlashBlock);

                    if (itfProgressCallback != null) itfProgressCallback.SetInfoText(oFirmwareStep_FlashBlock.Remark);
                    // Fills the step with the block contents read through the shell; a false
                    // result ends the whole backup with false.
                    if (oFirmwareStep_FlashBlock.ImportData_FromDevice(oEShell, itfProgressCallback) == false)
                    {
                        return false;
                    }
                }
                else if (oFlashTableEntry.StorageType == eFlashTableList_EntryStorageType.FRAM)
                {
                    FirmwareStep_FlashBlock oFirmwareStep_FlashBlock = new FirmwareStep_FlashBlock();
                    oFirmwareStep_FlashBlock.Name = oFlashTableEntry.Name;
                    oFirmwareStep_FlashBlock.FlashBlock_StartAddress = oFlashTableEntry.StartAddress;
                    oFirmwareStep_FlashBlock.RAMStartAddress = 0xA1000000;
                    oFirmwareStep_FlashBlock.Remark = "Backup of FRAM Block " + oFlashTableEntry.Name + " on " + System.DateTime.Now.ToString();
                    oFirmwareStep_FlashBlock.UseCurrentDevice_Data_ForCopy = false;


                    this.FirmwareStepList.Add(oFirmwareStep_FlashBlock);

                    if (itfProgressCallback != null) itfProgressCallback.SetInfoText(oFirmwareStep_FlashBlock.Remark);
                    if (oFirmwareStep_FlashBlock.ImportData_FromDevice(oEShell, itfProgressCallback) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }



        public int ErrorDownloadFirmwareErrorCode
        {
            get { return this.m_iErrorDownloadFirmwareErrorCode; }
        }

        public int ErrorDownloadFirmwareErrorInfo
        {
            get { return this.m_iErrorDownloadFirmwareErrorInfo; }
        }

        /// <summary>
        /// Sends the step list to the device and returns a boxed bool, also reported through
        /// ProcessResult. Each phase runs over the steps from the start index to the end, and the
        /// first step that fails stops everything with that phase's code. The phases are
        /// pre-boot-loader check, pre-boot-loader prepare, boot loader, post-boot-loader check,
        /// post-boot-loader prepare and post-boot-loader work. The error properties are reset at
        /// entry, so they always describe this call.
        /// </summary>
        public object Download(IProgressCallback itfProgressCallback, object oProcessData)
        {
            bool bReturnState = false;

            this.m_iErrorDownloadFirmwareErrorCode = 0;
            this.m_iErrorDownloadFirmwareErrorInfo = 0;

            int iStepNr = 0;
            // An int in oProcessData resumes at that step index, and any other value, including
            // null, starts at 0. With 5 steps, the value 2 runs steps 2, 3 and 4 in each phase,
            // while 5 or -1 returns false with code 1 and info set to that value.
            if (oProcessData != null && oProcessData is int)
            {
                iStepNr = (int)oProcessData;
                if (iStepNr < 0 || iStepNr >= this.FirmwareStepList.Count)
                {
                    this.m_iErrorDownloadFirmwareErrorCode = 1;
                    this.m_iErrorDownloadFirmwareErrorInfo = iStepNr;
                    bReturnState = false;
                    // This return happens before the try block, so End is not called on the
                    // callback for a rejected start index.
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = bReturnState;
                    }
                    return bReturnState;
                }
            }
            try
            {
                // A fixed 200 ms pause precedes every check, including the failing ones.
                System.Threading.Thread.Sleep(200);
                if (this.FirmwareList == null)
                {
                    this.m_iErrorDownloadFirmwareErrorCode = 2;
                    this.m_iErrorDownloadFirmwareErrorInfo = 0;
                    bReturnState = false;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = bReturnState;
                    }
                    return bReturnState;
                }
                IEShell oEShell = this.FirmwareList;
                if (oEShell == null || oEShell.State != EShell.eState.stConnected)
                {
                    this.m_iErrorDownloadFirmwareErrorCode = 3;
                    this.m_iErrorDownloadFirmwareErrorInfo = 0;
                    bReturnState = false;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = bReturnState;
                    }
                    return bReturnState;
                }

                if (this.FlashTableList == null || this.FlashTableList.Count < 1)
                {
                    this.m_iErrorDownloadFirmwareErrorCode = 4;
                    this.m_iErrorDownloadFirmwareErrorInfo = 0;
                    bReturnState = false;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = bReturnState;
                    }
                    return bReturnState;
                }

                // The range is the sum of GetProgressLength over the whole list, including steps
                // before the start index, and it is set once before any phase runs.
                if (itfProgressCallback != null)
                {
                    long liProgressLength = 0;
                    foreach (IFirmwareStep iFirmwareStep in this.FirmwareStepList)
                    {
                        liProgressLength += iFirmwareStep.GetProgressLength();
                    }
                    itfProgressCallback.SetRange(0, liProgressLength);
                }

                {
                    bool bReturn = true;
                    // First phase, code 5. Null entries are skipped here and in every later phase,
                    // and a failure reports the list index, not the position relative to the start
                    // step.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count;i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            if (iFirmwareStep.CheckStep_Pre_BootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }

                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 5;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                }

                {
                    bool bReturn = true;

                    // Second phase, code 6. It begins only after every step has passed its
                    // pre-boot-loader check.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count; i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            if (iFirmwareStep.PrepareStep_Pre_BootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }

                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 6;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                }


                {
                    bool bReturn = true;
                    // Boot-loader phase, code 7, run for all steps only after all of them have
                    // been prepared.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count; i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            if (iFirmwareStep.DoBootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }

                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 7;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                }

                {
                    bool bReturn = true;
                    // Post-boot-loader check, code 8. A failure here means the boot-loader phase
                    // has already run for every step.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count; i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            if (iFirmwareStep.CheckStep_Post_BootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }
                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 8;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                }

                {
                    bool bReturn = true;

                    // Post-boot-loader prepare, code 9.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count; i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            if (iFirmwareStep.PrepareStep_Post_BootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }
                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 9;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                }

                {
                    bool bReturn = true;

                    // Final phase, code 10, with a 50 ms pause before each non-null step.
                    for (int i = iStepNr; i < this.FirmwareStepList.Count; i++)
                    {
                        IFirmwareStep iFirmwareStep = this.FirmwareStepList[i];
                        if (iFirmwareStep != null)
                        {
                            System.Threading.Thread.Sleep(50); // use some time to refresh UI..
                            if (iFirmwareStep.DoPostBootLoader(oEShell, itfProgressCallback) == false)
                            {
                                bReturn = false;
                            }
                            if (bReturn == false)
                            {
                                this.m_iErrorDownloadFirmwareErrorCode = 10;
                                this.m_iErrorDownloadFirmwareErrorInfo = i;
                                bReturnState = false;
                                if (itfProgressCallback != null)
                                {
                                    itfProgressCallback.ProcessResult = bReturnState;
                                }
                                return bReturnState;
                            }
                        }
                    }
                    // Reached only when all six phases pass for every step from the start index;
                    // the error fields are cleared again and true is reported.
                    this.m_iErrorDownloadFirmwareErrorCode = 0;
                    this.m_iErrorDownloadFirmwareErrorInfo = 0;
                    bReturnState = true;
                    if (itfProgressCallback != null)
                    {
                        itfProgressCallback.ProcessResult = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the checks or the steps ends with code -1 and info 0, and
                // only the message is logged.
                Trace.WriteLine("Download: " + e.Message);
                this.m_iErrorDownloadFirmwareErrorCode = -1;
                this.m_iErrorDownloadFirmwareErrorInfo = 0;
                bReturnState = false;
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.ProcessResult = bReturnState;
                }
                return bReturnState;
            }
            finally
            {
                // Runs for every return inside the try block, whether success, failure or
                // exception, so End is called once for each of those outcomes.
                if (itfProgressCallback != null)
                {
                    itfProgressCallback.End();
                }
            }
            return bReturnState;
        }
    }

    /// <summary>
    /// Event data that carries one received shell packet in a public field set by the constructor.
    /// </summary>
    public class EShellPackage_Received_EventArgs : System.EventArgs
    {
        public EShell_Packet m_oEShellPackage;

        public EShellPackage_Received_EventArgs(EShell_Packet oEShellPackage)
        {
            this.m_oEShellPackage = oEShellPackage;
        }
    }
}
