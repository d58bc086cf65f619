/*
 * Holds a firmware image for one named flash-table entry, loads it from a file or from the device,
 * and writes it back through the shell interface; its settings survive through ISerializable under
 * fixed key names. When copying is enabled, PrepareStep_Pre_BootLoader reads the start of a second
 * entry, named by CurrentDevice_Name, into m_baCurrentDevice_Data. DoCopyArguments then patches
 * ranges of it into Data, as described by the FlashBlockCopyArgument objects in the list.
 * PrepareStep_Post_BootLoader looks up the target start address and length from the flash table,
 * and DoPostBootLoader uses exactly those two values for the write. FlashBlock_Length and
 * CurrentDevice_Data are not serialized, so both prepare steps must run before the steps that
 * depend on them.
 */
using System;
using System.Globalization;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.IO;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
    /// <summary>
    /// FirmwareStep for flashing a block of data (normal binary)
    /// </summary>
    [Serializable]
    public class FirmwareStep_FlashBlock : ISerializable, IFirmwareStep
    {
        /// <summary>
        /// Leaves every field at its initializer: remark "Flash Block", empty names and data, both
        /// addresses UInt32.MaxValue, and copying off.
        /// </summary>
        public FirmwareStep_FlashBlock() {}
        /// <summary>
        /// Deserialization constructor called by the formatter; the success flag from Deserialize
        /// is dropped, so a missing key only leaves that field at its fallback value.
        /// </summary>
        protected FirmwareStep_FlashBlock(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Deserialize(oSerInfo, oStrmContext);
        }
        /// <summary>
        /// Finalizer calls Dispose, which holds no resources to release.
        /// </summary>
        ~FirmwareStep_FlashBlock()
        {
            this.Dispose();
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Reads each key in its own try block, so one missing or mistyped key falls back to a
        /// default while the rest still load; returns false if any key failed. FlashBlock_Length
        /// and CurrentDevice_Data are not among the keys, so after loading they hold 0 and an empty
        /// array until the prepare steps fill them.
        /// </summary>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bOK = true;
            try
            {
                m_strRemark = oSerInfo.GetString("Remark");
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_strRemark = "";
                bOK = false;
            }
            try
            {
                // A stored value that cannot be converted to Version throws a
                // SerializationException and falls back to 0.0.0.0.
                m_oVersionOfImport = (Version)oSerInfo.GetValue("VersionOfImport", typeof(Version));
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_oVersionOfImport = new Version(0, 0, 0, 0);
                bOK = false;
            }
            try
            {
                m_oDateTimeOfImport = oSerInfo.GetDateTime("DateTimeOfImport");
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                // DateTime(0) matches the field default and means no import has happened.
                m_oDateTimeOfImport = new DateTime(0);
                bOK = false;
            }
            try
            {
                m_strName = oSerInfo.GetString("Name");
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_strName = "";
                bOK = false;
            }
            try
            {
                m_baData = (byte[])oSerInfo.GetValue("Data", typeof(byte[]));
                // A stored null is replaced by an empty array so DataLength, the copy loop and the
                // writes can use Length without a null check.
                if (m_baData == null)
                {
                   m_baData = new byte[0];
                }
            }
            catch (SerializationException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                m_baData = new byte[0];
                bOK = false;
            }
            try
            {
                m_uiFlashBlock_StartAddress = oSerInfo.GetUInt32("StartAddress");
            }
            catch (SerializationException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                // UInt32.MaxValue matches the field initializer and marks the address as not set.
                m_uiFlashBlock_StartAddress = UInt32.MaxValue;
                bOK = false;
            }
            try
            {
                m_uiRAMStartAddress = oSerInfo.GetUInt32("RAMStartAddress");
            }
            catch (SerializationException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                m_uiRAMStartAddress = UInt32.MaxValue;
                bOK = false;
            }
            try
            {
                m_bUseCurrentDevice_Data_ForCopy = oSerInfo.GetBoolean("UseCurrentDevice_Data_ForCopy");
            }
            catch (SerializationException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                m_bUseCurrentDevice_Data_ForCopy = false;
                bOK = false;
            }
            try
            {
                m_strCurrentDevice_Name = oSerInfo.GetString("CurrentDevice_Name");
            }
            catch (SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_strCurrentDevice_Name = "";
                bOK = false;
            }
            try
            {
                // Items are expected to be FlashBlockCopyArgument; every loop over the list uses
                // an as-cast and skips any other item.
                m_oFlashBlockCopyArgument_List = (ArrayList)oSerInfo.GetValue("FlashBlockCopyArgument_List", typeof(ArrayList));
            }
            catch(SerializationException ex)
            {
                Trace.WriteLine(ex.ToString());
                m_oFlashBlockCopyArgument_List = new ArrayList();
                bOK = false;
            }
            return bOK;
        }
        /// <summary>
        /// Writes the same ten keys that Deserialize reads; a key renamed here but not there makes
        /// that value fall back to its default on load.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("Remark", m_strRemark);
            oSerInfo.AddValue("VersionOfImport", m_oVersionOfImport);
            oSerInfo.AddValue("DateTimeOfImport", m_oDateTimeOfImport);
            oSerInfo.AddValue("Name", m_strName);
            oSerInfo.AddValue("Data", m_baData);            
            oSerInfo.AddValue("StartAddress", m_uiFlashBlock_StartAddress);
            oSerInfo.AddValue("RAMStartAddress", m_uiRAMStartAddress);
            oSerInfo.AddValue("UseCurrentDevice_Data_ForCopy", m_bUseCurrentDevice_Data_ForCopy);
            oSerInfo.AddValue("CurrentDevice_Name", m_strCurrentDevice_Name);
            oSerInfo.AddValue("FlashBlockCopyArgument_List", m_oFlashBlockCopyArgument_List);
        }

        /// <summary>
        /// ISerializable entry point; virtual so a derived step can add its own keys after calling
        /// this.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            this.Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Builds the eight display columns for a step list. Columns 2 to 4 are 8-digit hex, so a
        /// start address of 4096 shows as "0x00001000". Column 7 shows the source entry name only
        /// when copying is enabled and shows " -- " otherwise.
        /// </summary>
        public string[] GetDisplayNames()
        {
            string[] astrDisplayNames = new string[8];
            astrDisplayNames[0] = this.Remark;
            astrDisplayNames[1] = this.Name;
            astrDisplayNames[2] = string.Format("0x{0:X8}",FlashBlock_StartAddress);
            astrDisplayNames[3] = string.Format("0x{0:X8}",this.DataLength);
            astrDisplayNames[4] = string.Format("0x{0:X8}",RAMStartAddress);
            astrDisplayNames[5] = DateTimeOfImport.ToString();
            astrDisplayNames[6] = VersionOfImport.ToString();
            if (this.UseCurrentDevice_Data_ForCopy == true)
            {
                astrDisplayNames[7] = CurrentDevice_Name;
            }
            else
            {
                astrDisplayNames[7] = " -- ";
            }
            return astrDisplayNames;
        }

        // first group of variables - filled by user when creating or editing file
        private string m_strRemark = "Flash Block";
        /// <summary>
        /// Free text shown as the first display column; the setter accepts any value, including
        /// null.
        /// </summary>
        public string Remark
        {
            get
            {
                return m_strRemark;
            }
            set
            {
                m_strRemark = value;
            }
        }

        //second group of variables, filled upon device-specific read of this firmware step
        private DateTime m_oDateTimeOfImport = new DateTime(0);
        /// <summary>
        /// Set to the current local time by both import methods; DateTime(0) means never imported.
        /// </summary>
        public DateTime DateTimeOfImport
        {
            get
            {
                return m_oDateTimeOfImport;
            }
            set
            {
                m_oDateTimeOfImport = value;
            }
        }

        private Version m_oVersionOfImport = new Version(0,0,0,0);
        public Version VersionOfImport
        {
            get
            {
                return m_oVersionOfImport;
            }
            set
            {
                m_oVersionOfImport = value;
            }
        }

        private string m_strName = "";
        /// <summary>
        /// Key used for every flash-table lookup and for the write. The setter silently ignores
        /// null, empty and 255-or-longer values and stores the rest in upper case with the
        /// invariant culture, so "boot" becomes "BOOT".
        /// </summary>
        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length > 0 && value.Length < 255)
                    {
                        m_strName = value.ToUpper(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        private UInt32 m_uiFlashBlock_StartAddress = UInt32.MaxValue;
        /// <summary>
        /// Stays UInt32.MaxValue until PrepareStep_Post_BootLoader copies the entry start address
        /// from the flash table; DoPostBootLoader writes to this address.
        /// </summary>
        public UInt32 FlashBlock_StartAddress
        {
            get
            {
                return m_uiFlashBlock_StartAddress;
            }
            set
            {
                m_uiFlashBlock_StartAddress = value;
            }
        }

        private UInt32 m_uiFlashBlock_Length = 0;
        /// <summary>
        /// Not serialized, so it is 0 after load until PrepareStep_Post_BootLoader sets it;
        /// DoPostBootLoader uses it both for the entry lookup and as the write length.
        /// </summary>
        public UInt32 FlashBlock_Length
        {
            get
            {
                return m_uiFlashBlock_Length;
            }
            set
            {
                m_uiFlashBlock_Length = value;
            }
        }

 
        /// <summary>
        /// Byte count of the image, which display column 3 and GetProgressLength use; returns 0 for
        /// a null array.
        /// </summary>
        public UInt32 DataLength
        {
            get
            {
                if(m_baData == null)
                {
                    return 0;
                }
                else
                {
                    return (UInt32)(m_baData.Length);
                }
            }
        }

        private UInt32 m_uiRAMStartAddress = UInt32.MaxValue;
        /// <summary>
        /// Passed as the RAM address to FlashWrite and FRAMWrite, and to FRAMRead when importing
        /// from an FRAM entry.
        /// </summary>
        public UInt32 RAMStartAddress
        {
            get
            {
                return m_uiRAMStartAddress;
            }
            set
            {
                m_uiRAMStartAddress = value;
            }
        }

        private byte[] m_baData = new byte[0];
        /// <summary>
        /// Image that is written to the device; the setter turns null into an empty array, so
        /// readers can rely on a non-null value.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return m_baData;
            }
            set
            {
                m_baData = value;
                if (m_baData == null)
                {
                    m_baData = new byte[0];
                }
            }
        }

        /// <summary>
        /// import from file (not to be stored in step files)
        /// </summary>
        public bool ImportData_FromFile()
        {
            // Reads the chosen file whole into m_baData. Returns false when the user cancels or
            // the file does not exist; in both cases Data and the import time are left unchanged.
            OpenFileDialog oOpenFileDialog = new OpenFileDialog();
            if (oOpenFileDialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            else
            {
                FileInfo oFileInfo = new FileInfo(oOpenFileDialog.FileName);
                if (oFileInfo.Exists == true)
                {
                    // The buffer is sized to the file length and filled with one Read call; the
                    // int cast limits the read count to int range.
                    FileStream oFileStrm = oFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                    m_baData = new byte[oFileInfo.Length];
                    oFileStrm.Read(m_baData, 0, (int)(oFileInfo.Length));
                    // Stamps the import time before the stream is closed; the stamp is set only on
                    // this success path.
                    m_oDateTimeOfImport = System.DateTime.Now;
                    oFileStrm.Close();
                    return true;
                }
            }
            return false;
        }

 
        /// <summary>
        /// Reads the current contents of the Name entry into Data. The shell, the table, a
        /// non-empty Name and a valid entry are all required, and each missing one gives false
        /// before Data is touched. From the first read on, any failure leaves Data empty.
        /// </summary>
        public bool ImportData_FromDevice(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            if (itfEShell == null || itfEShell.FlashTableList == null)
            {
                return false;
            }
            if (this.Name.Length == 0)
            {
                return false;
            }
            if (itfEShell.FlashTableList.IsEntryAvailableAndValid(this.Name, 0) == false)
            {
                return false;
            }
            UInt32 uiFlashStartAddress = itfEShell.FlashTableList.GetEntryStartAddress(this.Name);
            UInt32 uiFlashLength       = itfEShell.FlashTableList.GetEntryLength(this.Name);
            eFlashTableList_EntryStorageType eStorageType
                                       = itfEShell.FlashTableList.GetEntryStorageType(this.Name);
            // Cleared first so that a storage type other than FLASH or FRAM reaches the null
            // branch and fails.
            m_baData = null;
            if (eStorageType == eFlashTableList_EntryStorageType.FLASH)
            {
                // FLASH entries are read by absolute address and length.
                m_baData = itfEShell.MemoryRead(uiFlashStartAddress, uiFlashLength, itfProgressCallback);
            }
            else if (eStorageType == eFlashTableList_EntryStorageType.FRAM)
            {
                // FRAM entries are read by entry name from offset 0, using RAMStartAddress.
                m_baData = itfEShell.FRAMRead(this.Name, 0, uiFlashLength, this.RAMStartAddress, itfProgressCallback);
            }
            if (m_baData == null)
            {
                m_baData = new byte[0];
                return false;
            }
            else if(m_baData.Length != uiFlashLength)
            {
                m_baData = new byte[0];
                return false;
            }
            else
            {
                this.DateTimeOfImport = System.DateTime.Now;
                return true;
            }
        }

        private bool m_bUseCurrentDevice_Data_ForCopy = false;
        /// <summary>
        /// Enables patching of Data from the CurrentDevice_Name entry in PrepareStep_Pre_BootLoader
        /// and adds that read to GetProgressLength.
        /// </summary>
        public bool UseCurrentDevice_Data_ForCopy
        {
            get
            {
                return m_bUseCurrentDevice_Data_ForCopy;
            }
            set
            {
                m_bUseCurrentDevice_Data_ForCopy = value;
            }
        }

        private string m_strCurrentDevice_Name = "";
        /// <summary>
        /// Names the source entry for the copy; it follows the same null, length and upper-case
        /// rule as Name.
        /// </summary>
        public string CurrentDevice_Name
        {
            get
            {
                return m_strCurrentDevice_Name;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length > 0 && value.Length < 255)
                    {
                        m_strCurrentDevice_Name = value.ToUpper(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Filled only by PrepareStep_Pre_BootLoader, is not serialized, and is read only by
        /// DoCopyArguments.
        /// </summary>
        private byte[] m_baCurrentDevice_Data = new byte[0];
        public byte[] CurrentDevice_Data
        {
            get
            {
                return m_baCurrentDevice_Data;
            }
        }

        private ArrayList m_oFlashBlockCopyArgument_List = new ArrayList();
        /// <summary>
        /// Get-only, so callers edit the list itself; Deserialize may replace the instance.
        /// </summary>
        public ArrayList FlashBlockCopyArgument_List
        {
            get
            {
                return m_oFlashBlockCopyArgument_List;
            }
        }
 
        /// <summary>
        /// Copies Length bytes from CurrentDevice_Data at StartAddress_From into Data at
        /// StartAddress_To for each argument, in list order. Returns true at once when copying is
        /// off. The first argument out of range returns false, while earlier arguments have already
        /// patched Data. Overlapping targets end with the later argument's bytes.
        /// </summary>
        private bool DoCopyArguments()
        {
            if (m_bUseCurrentDevice_Data_ForCopy == false)
            {
                return true;
            }
            else
            {
                int iCount = m_oFlashBlockCopyArgument_List.Count;
                FlashBlockCopyArgument oFlashBlockCopyArgument = null;
                for(int i = 0; i<iCount; i++)
                {
                    oFlashBlockCopyArgument = m_oFlashBlockCopyArgument_List[i] as FlashBlockCopyArgument;
                    if(oFlashBlockCopyArgument != null)
                    {
                        // Both ranges must fit. For example, From 0x10 with Length 0x20 needs at
                        // least 0x30 device bytes, and To 0x100 needs Data to hold at least 0x120
                        // bytes; a shorter Data is never extended to fit.
                        if (   m_baCurrentDevice_Data.Length >= (oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length)
                            && m_baData.Length                >= (oFlashBlockCopyArgument.StartAddress_To   + oFlashBlockCopyArgument.Length)
                           )
                        {
                            if (m_baData.Length < oFlashBlockCopyArgument.Length)
                            {
                                Byte[] abaTemp = new byte[oFlashBlockCopyArgument.Length];
                                m_baData.CopyTo(abaTemp, 0);
                                m_baData = new byte[oFlashBlockCopyArgument.Length];
                                abaTemp.CopyTo(m_baData, 0);
                            }

                            for (int j = 0; j < oFlashBlockCopyArgument.Length; j++)
                            {
                                m_baData[j + oFlashBlockCopyArgument.StartAddress_To]
                                = m_baCurrentDevice_Data[j + oFlashBlockCopyArgument.StartAddress_From];
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Does no work and always returns 0.
        /// </summary>
        public int DoStep()
        {
            return 0;
        }

        /// <summary>
        /// Opens the step editor modally on this object, so the dialog's changes apply to this step
        /// directly.
        /// </summary>
        public void Edit(IEShell itfEShell)
        {
            FirmwareStep_FlashBlock_Dlg oDlg = new FirmwareStep_FlashBlock_Dlg(this, itfEShell);
            oDlg.ShowDialog();
        }

        /// <summary>
        /// Finds the highest end offset, From plus Length, over all arguments. For example,
        /// arguments at (0x0, 0x100) and (0x200, 0x40) give 0x240. It then asks the table whether
        /// the CurrentDevice_Name entry is valid for that many bytes. With copying off it returns
        /// true without checking the table.
        /// </summary>
        public bool CheckStep_Pre_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            if (itfEShell == null ||itfEShell.FlashTableList == null)
            {
                return false;
            }
            if (UseCurrentDevice_Data_ForCopy == false)
            {
                return true;
            }
            if (CurrentDevice_Name.Length <= 0)
            {
                return false;
            }
            else
            {
                // Starts at zero, so an empty list checks only that the source entry exists and is
                // valid.
                UInt32 uiMaxAddress = 0x0000000000;

                int iCount = FlashBlockCopyArgument_List.Count;
                FlashBlockCopyArgument  oFlashBlockCopyArgument = null;
                for (int i = 0; i < iCount; i++)
                {
                    oFlashBlockCopyArgument = FlashBlockCopyArgument_List[i] as FlashBlockCopyArgument;
                    if (oFlashBlockCopyArgument != null)
                    {
                        if (oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length > uiMaxAddress)
                        {
                            uiMaxAddress = oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length;
                        }
                    }
                }
                return itfEShell.FlashTableList.IsEntryAvailableAndValid(CurrentDevice_Name,uiMaxAddress);
            }
        }

        /// <summary>
        /// Computes the same highest end offset as CheckStep_Pre_BootLoader and reads that many
        /// bytes from the start of the source entry into m_baCurrentDevice_Data. It then patches
        /// Data through DoCopyArguments, so it must run after Data is loaded and before
        /// DoPostBootLoader writes it. It returns false for a missing entry, an unknown storage
        /// type or a short read.
        /// </summary>
        public bool PrepareStep_Pre_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            if (itfEShell == null || itfEShell.FlashTableList == null)
            {
                return false;
            }
            if (UseCurrentDevice_Data_ForCopy == false)
            {
                return true;
            }
            if (CurrentDevice_Name.Length <= 0)
            {
                return false;
            }
            else
            {
                UInt32 uiMaxAddress = 0x0000000000;

                {
                    int iCount = FlashBlockCopyArgument_List.Count;
                    FlashBlockCopyArgument oFlashBlockCopyArgument = null;
                    for(int i = 0 ; i < iCount; i++)
                    {
                        oFlashBlockCopyArgument = FlashBlockCopyArgument_List[i] as FlashBlockCopyArgument;
                        if (oFlashBlockCopyArgument != null)
                        {
                            if (oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length > uiMaxAddress)
                            {
                                uiMaxAddress = oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length;
                            }
                        }
                    }
                }
                FlashTableList_Entry oFlashTableList_Entry
                    = itfEShell.FlashTableList.GetEntry(CurrentDevice_Name, uiMaxAddress);
                if(oFlashTableList_Entry != null)
                {
                     Byte[] baData = null;
                     if (oFlashTableList_Entry.StorageType == eFlashTableList_EntryStorageType.FLASH)
                     {
                         baData = itfEShell.FlashRead(CurrentDevice_Name, 0, uiMaxAddress, itfProgressCallback);
                     }
                     else if (oFlashTableList_Entry.StorageType == eFlashTableList_EntryStorageType.FRAM)
                     {
                         // FRAM source reads pass the fixed value 0xA2000000 as the RAM address,
                         // where ImportData_FromDevice passes RAMStartAddress.
                         baData = itfEShell.FRAMRead(this.CurrentDevice_Name, 0, uiMaxAddress, 0xA2000000, itfProgressCallback);
                     }
                    // A longer buffer is accepted because the copy loop reads only below
                    // uiMaxAddress; only then is the buffer kept and the copy run.
                    if (baData != null && baData.Length >= uiMaxAddress)
                    {
                        m_baCurrentDevice_Data = baData;
                        return DoCopyArguments();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The bootloader stage needs no work for this step and always reports success.
        /// </summary>
        public bool DoBootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            //no actions taken, just return true;
            return true;
        }

        /// <summary>
        /// Checks that the Name entry is valid for the full current image length, so an image
        /// longer than the entry fails here before anything is written.
        /// </summary>
        public bool CheckStep_Post_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            if (itfEShell == null || itfEShell.FlashTableList == null)
            {
                return false;
            }
            if (this.Name.Length <= 0)
            {
                return false;
            }
            UInt32 uiMaxAddress = (UInt32)(Data.Length);
            return itfEShell.FlashTableList.IsEntryAvailableAndValid(Name, uiMaxAddress);
        }

        /// <summary>
        /// get memory blocks where the current firmware should go
        /// </summary>
        public bool PrepareStep_Post_BootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            // Sets the address and length that DoPostBootLoader needs and always returns true.
            // FlashBlock_Length is not serialized, so this must run before every write in a
            // session.
            this.FlashBlock_StartAddress = itfEShell.FlashTableList.GetEntryStartAddress(this.Name);
            this.FlashBlock_Length       = itfEShell.FlashTableList.GetEntryLength(this.Name);

            return true;
        }

        /// <summary>
        /// Looks up the Name entry with FlashBlock_Length and writes Data with FlashWrite or
        /// FRAMWrite, depending on its storage type. Returns true only when the write succeeds; a
        /// missing entry, an unknown storage type or a failed write gives false.
        /// </summary>
        public bool DoPostBootLoader(IEShell itfEShell, IProgressCallback itfProgressCallback)
        {
            if (itfEShell == null || itfEShell.FlashTableList == null)
            {
                return false;
            }
            FlashTableList_Entry oEntry = itfEShell.FlashTableList.GetEntry(this.Name, FlashBlock_Length);
            if (oEntry != null)
            {
                if (oEntry.StorageType == eFlashTableList_EntryStorageType.FLASH)
                {
                    if (itfEShell.FlashWrite(FlashBlock_StartAddress, FlashBlock_Length, Data, RAMStartAddress,itfProgressCallback) == true)
                    {
                        return true;
                    }
                }
                else if (oEntry.StorageType == eFlashTableList_EntryStorageType.FRAM)
                {
                    if (itfEShell.FRAMWrite(FlashBlock_StartAddress, FlashBlock_Length, Data, RAMStartAddress,itfProgressCallback) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Estimates total progress in bytes as the image length plus the bytes the pre-bootloader
        /// read will fetch. For example, a 0x1000-byte image with arguments ending at 0x240 gives
        /// 0x1240. Copy arguments add nothing when copying is off or no source name is set.
        /// </summary>
        public Int64 GetProgressLength()
        {
            // The unsigned length widens to Int64 without a cast.
            Int64 lProgressLength = this.DataLength;
            UInt32 uiMaxAddress_From = 0;
            if(UseCurrentDevice_Data_ForCopy == true)
            {
                if(CurrentDevice_Name.Length > 0)
                {
                    int iCount = m_oFlashBlockCopyArgument_List.Count;
                    FlashBlockCopyArgument oFlashBlockCopyArgument = null;
                    for (int i = 0; i < iCount; i++)
                    {
                        oFlashBlockCopyArgument = m_oFlashBlockCopyArgument_List[i] as FlashBlockCopyArgument;
                        if (oFlashBlockCopyArgument != null)
                        {
                            if ((oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length) > uiMaxAddress_From)
                            {
                                uiMaxAddress_From = oFlashBlockCopyArgument.StartAddress_From + oFlashBlockCopyArgument.Length;
                            }
                        }
                    }
                }
            }
            lProgressLength += uiMaxAddress_From;
            return lProgressLength;
        }
    }

    /// <summary>
    /// used for copy in raw memory area
    /// </summary>
	[Serializable]
    public class FlashBlockCopyArgument : ISerializable
    {
        /// <summary>
        /// Leaves both addresses at UInt32.MaxValue and Length at 0 until they are set or edited.
        /// </summary>
        public FlashBlockCopyArgument()
        {
        }

        public FlashBlockCopyArgument(UInt32 uiStartAddress_From, UInt32 uiLength, UInt32 uiStartAddress_To)
        {
            m_uiStartAddress_From = uiStartAddress_From;
            m_uiLength            = uiLength;
            m_uiStartAddress_To   = uiStartAddress_To;
        }

		/// <summary>
		/// Deserialization constructor; the success flag from Deserialize is dropped.
		/// </summary>
		protected FlashBlockCopyArgument(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			this.Deserialize(oSerInfo, oStrmContext);
		}

        /// <summary>
        /// Reads each of the three keys in its own try block; a missing key falls back to the field
        /// default and sets the result to false.
        /// </summary>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bOK = true;
			try
			{
				m_uiStartAddress_From = oSerInfo.GetUInt32("StartAddress_From");
			}
			catch(SerializationException ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				m_uiStartAddress_From = UInt32.MaxValue;
				bOK = false;
            }
			try
			{
				m_uiLength = oSerInfo.GetUInt32("Length");
			}
			catch(SerializationException ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				m_uiLength = 0;
				bOK = false;
            }
			try
			{
				m_uiStartAddress_To = oSerInfo.GetUInt32("StartAddress_To");
			}
			catch(SerializationException ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				m_uiStartAddress_To = UInt32.MaxValue;
				bOK = false;
			}
			return bOK;
		}
		
		/// <summary>
		/// Key names must match the ones in Deserialize, or the value falls back to its default on
		/// load.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("StartAddress_From", m_uiStartAddress_From);
			oSerInfo.AddValue("Length", m_uiLength);
			oSerInfo.AddValue("StartAddress_To", m_uiStartAddress_To);
		}

		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			this.Serialize(oSerInfo, oStrmContext);
		}

        private UInt32 m_uiStartAddress_From = UInt32.MaxValue;
        public UInt32 StartAddress_From
        {
            get
            {
                return m_uiStartAddress_From;
            }
            set
            {
                m_uiStartAddress_From = value;
            }
        }

        private UInt32 m_uiLength = 0;
        public UInt32 Length
        {
            get
            {
                return m_uiLength;
            }
            set
            {
                m_uiLength = value;
            }
        }

        private UInt32 m_uiStartAddress_To = UInt32.MaxValue;
        public UInt32 StartAddress_To
        {
            get
            {
                return m_uiStartAddress_To;
            }
            set
            {
                m_uiStartAddress_To = value;
            }
        }

        /// <summary>
        /// Gives three 8-digit hex columns; the default argument shows as "0xFFFFFFFF",
        /// "0x00000000", "0xFFFFFFFF".
        /// </summary>
        public string[] GetDisplayNames()
        {
            string[] astrDisplayNames = new string[3];
            astrDisplayNames[0] = string.Format("0x{0:X8}", StartAddress_From);
            astrDisplayNames[1] = string.Format("0x{0:X8}", Length);
            astrDisplayNames[2] = string.Format("0x{0:X8}", StartAddress_To);
            return astrDisplayNames;
        }

        /// <summary>
        /// The dialog writes parsed values straight into this object, so no copy-back is needed
        /// after it closes.
        /// </summary>
        public void Edit()
        {
            FlashBlockCopyArgument_Dlg oDlg = new FlashBlockCopyArgument_Dlg(this);
            oDlg.ShowDialog();
        }
    }
}
