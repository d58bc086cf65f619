/*
 * Builds and parses the binary telegrams exchanged with a device through an IDevice_Communicator.
 * Each telegram starts with a 26-byte header: the command name padded with '_' to eight bytes, the
 * words 0 and 1, the version, the header-data word, six reserved bytes and a uint length. The
 * header is followed by the payload and a zero uint trailer. Send telegrams use the "-D" name and
 * request telegrams the "-U" name, and SetData_FromResponse accepts either a bare two-byte error
 * code or a full telegram whose name must match the request name. The synchronous methods call the
 * communicator and parse the reply directly. The async methods only begin a transfer; the
 * completion is handed to a *_Raise method, which keeps the sender and args in instance fields,
 * parses them on a background thread, ends the transfer and fires the event. The file subclass
 * adds file fields to the payload and moves data to or from a local file, chosen by
 * LocalFile_FileMode, and the command subclass can only send.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Base package: holds the header values, the payload and the last error reply, and provides
    /// the wire format and the send, request and response logic that the subclasses override in
    /// part.
    /// </summary>
    public class DeviceManager_DataPackage : ICommunicationPackage
    {
        
        #region Fields
        
        protected string m_strCommandName_Send;           //Name des SendKommandos
        /// <summary>
        /// If this is empty when a response arrives, SetData_FromResponse adopts the response's
        /// eight-character name as the request name.
        /// </summary>
        protected string m_strCommandName_Request;        //Name des RequestKommandos
        protected ushort m_usiVersionSend;                //aktuell verwendete Version des Gerätes
        protected ushort m_usiVersionReceived;            //vom Gerät erhaltene Versionsnummer
        protected ushort m_usiHeaderDataSend;             //Anzeige, ab welchem Byte Daten folgen
        protected ushort m_usiHeaderDataReceived;         //vom Gerät erhaltene Anzeige für Dateninhalte

        protected IPEndPoint m_IPEndPoint_ReceivedFrom;   //IP-Adresse aus welcher die Daten empfangen wurden 

        /// <summary>
        /// Written as the six reserved header bytes of every outgoing telegram and replaced by the
        /// six bytes of each parsed response, so later telegrams carry whatever the device last
        /// returned.
        /// </summary>
        protected byte[]      m_caEmpty = new byte[6];    //im Protokoll noch nicht definiert, wird auf "0" gesetzt
        /// <summary>
        /// Two bytes where 0,0 means success; SendPackage and RequestPackage preset it to 1,0
        /// before communicating, so an early return leaves it nonzero.
        /// </summary>
        protected byte[]      m_caErrorReply = new byte[2];//enthält die letzte Antwort auf eie gesendetes Kommando
        /// <summary>
        /// Payload that follows the header; Dispose resets it to an empty array rather than null,
        /// so the length arithmetic in GetSendData keeps working.
        /// </summary>
        protected byte[]      m_baData = new byte[0];            //Daten

        protected bool m_bIsDisposed;
        #endregion

        #region Constructors
        /// <summary>
        /// The name gets the "-U" and "-D" prefixes, e.g. "ABC" gives "-UABC" and "-DABC", padded
        /// with '_' to eight bytes only when written. SetData_FromResponse compares the eight
        /// characters it reads with the whole stored request string, so a reply only matches if
        /// that string is exactly eight characters long.
        /// </summary>
        public DeviceManager_DataPackage(string strPackageName)
        {
            m_strCommandName_Request = "-U" + strPackageName;
            m_strCommandName_Send = "-D" + strPackageName;
            m_usiVersionSend = 0;
            m_usiVersionReceived = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = (byte)0;
            m_caErrorReply[1] = (byte)0;
        }

        /// <summary>
        /// With empty names the send telegram carries eight '_' bytes, and the first parsed
        /// response supplies the request name.
        /// </summary>
        public DeviceManager_DataPackage()
        {
            m_strCommandName_Request = "";
            m_strCommandName_Send = "";
            m_usiVersionSend = 0;
            m_usiVersionReceived = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = (byte)0;
            m_caErrorReply[1] = (byte)0;
        }
        /// <summary>
        /// The finalizer only calls Dispose, which resets managed fields and releases no unmanaged
        /// resources.
        /// </summary>
        ~DeviceManager_DataPackage()
        {
            Dispose();
        }  
        #endregion   
        
        #region Interface Zallevia.Schnittstellen_ETH.ISchnittstellenETH_ICommunicationPackage Members
        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. It clears the payload and the stored async
        /// completion state so those references are no longer held, but event subscribers stay
        /// attached.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_bIsDisposed)
                return;

            m_bIsDisposed = true;

            m_baData = new Byte[0];

            m_oRequestPackageAsync_Ready_UsedCommunicator = null;
            m_oRequestPackageAsync_Ready_EventArgs = null;

            m_oSendPackageAsync_Ready_UsedCommunicator = null;
            m_oSendPackageAsync_Ready_EventArgs = null;
        }

        /// <summary>
        /// Buffer size is the 26-byte header plus payload plus the 4-byte trailer; a 10-byte
        /// payload gives 40 bytes with a length field of 14. Each name character is cast to a byte,
        /// so only its low byte is sent, and names longer than eight characters are cut to eight.
        /// </summary>
        public virtual byte[] GetSendData()
        {
            uint uiLenth;
            byte[] baData;
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;

            uiLenth = (uint)(26 + m_baData.Length + 4);
            baData = new byte[uiLenth];

            oMemoryStream = new System.IO.MemoryStream(baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            for (int iIndex = 0; iIndex < 8; iIndex++)
            {
                if (m_strCommandName_Send.Length > iIndex)
                    oBinaryWriter.Write((byte)m_strCommandName_Send[iIndex]);
                else
                    oBinaryWriter.Write((byte)'_');
            }
            // These two constant words are read and ignored by SetData_FromResponse.
            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);
            oBinaryWriter.Write((ushort)m_usiVersionSend);
            oBinaryWriter.Write((ushort)m_usiHeaderDataSend);
            oBinaryWriter.Write((byte[])m_caEmpty);
            // The length counts the payload plus the trailing zero uint, not the header.
            oBinaryWriter.Write((uint)(m_baData.Length + 4));

            {
                oBinaryWriter.Write((byte[])m_baData);
            }

            // Zero uint trailer that fills the last four bytes of the buffer.
            oBinaryWriter.Write((uint)0);
            // Closing the writer and the stream does not discard the data, since they wrap baData,
            // which the method returns.
            oBinaryWriter.Close();
            oMemoryStream.Close();

            return baData;
        }

        /// <summary>
        /// Request telegram: the same 26-byte header with the request name and a length field of 4,
        /// followed only by the zero trailer, 30 bytes in all.
        /// </summary>
        public virtual byte[] GetRequestData()
        {
            uint uiLenth;
            byte[] baData;
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;

            uiLenth = (uint)(0 + 4);
            baData = new byte[26 + uiLenth];

            oMemoryStream = new System.IO.MemoryStream(baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            for (int iIndex = 0; iIndex < 8; iIndex++)
            {
                if (m_strCommandName_Request.Length > iIndex)
                    oBinaryWriter.Write((byte)m_strCommandName_Request[iIndex]);
                else
                    oBinaryWriter.Write((byte)'_');
            }
            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);
            oBinaryWriter.Write((ushort)m_usiVersionSend);
            oBinaryWriter.Write((ushort)m_usiHeaderDataSend);
            oBinaryWriter.Write((byte[])m_caEmpty);
            oBinaryWriter.Write((uint)(0 + 4));
            oBinaryWriter.Write((uint)0);
            oBinaryWriter.Close();
            oMemoryStream.Close();

            return baData;
        }

        /// <summary>
        /// Returns false for a null or one-byte reply. A two-byte reply is stored as the error code
        /// and counts as success only if it is 0,0. Any longer reply resets the error to OK and is
        /// parsed as a telegram, and the result is true only when its name matches the request
        /// name.
        /// </summary>
        public virtual bool SetData_FromResponse(byte[] baReceivedData)
        {
            if (baReceivedData == null)
                return false;
            if (baReceivedData.Length < 2)
                return false;

            if (baReceivedData.Length == 2)
            {
                m_caErrorReply = new byte[2];
                baReceivedData.CopyTo(m_caErrorReply, 0);

                if ((baReceivedData[0] == 0) && (baReceivedData[1] == 0))
                    return true;
                else
                    return false;
            }

            m_caErrorReply = new byte[2];
            m_caErrorReply[0] = (byte)0x00;     // OK
            m_caErrorReply[1] = (byte)0x00;     // OK

            // Replies of 3 to 22 bytes skip parsing and return false with the error reply left at
            // OK.
            if (baReceivedData.Length > 22)
            {
                System.IO.MemoryStream oMemoryStream = null;
                System.IO.BinaryReader oBinaryReader = null;

                oMemoryStream = new System.IO.MemoryStream(baReceivedData, 0, baReceivedData.Length);
                oBinaryReader = new System.IO.BinaryReader(oMemoryStream);

                string strCommandName_Response = string.Empty;
                for (int iIndex = 0; iIndex < 8; iIndex++)
                    strCommandName_Response = strCommandName_Response + (Char)(oBinaryReader.ReadByte());

                if (m_strCommandName_Request == null || m_strCommandName_Request.Length == 0)
                    m_strCommandName_Request = strCommandName_Response;

                // A name mismatch leaves version, header data, reserved bytes and payload
                // untouched and returns false.
                if (strCommandName_Response == m_strCommandName_Request)
                {
                    // The two constant words written as 0 and 1 by the senders are skipped.
                    oBinaryReader.ReadInt16();
                    oBinaryReader.ReadInt16();
                    m_usiVersionReceived = oBinaryReader.ReadUInt16();
                    m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();

                    m_caEmpty = new byte[6];
                    for (int iIndex = 0; iIndex < 6; iIndex++)
                        m_caEmpty[iIndex] = oBinaryReader.ReadByte();

                    // The length includes the 4-byte trailer, so a value of 14 reads 10 payload
                    // bytes. A value of 4 or less keeps the previous payload, and ReadBytes
                    // returns fewer bytes if the reply is shorter than announced.
                    uint uiCommandLenth = oBinaryReader.ReadUInt32();
                    if (uiCommandLenth > 4)
                    {
                        // Values at or above Int32.MaxValue cannot be passed to ReadBytes as an
                        // int, so they are reported as an exception instead of being parsed.
                        if (uiCommandLenth < Int32.MaxValue)
                            m_baData = oBinaryReader.ReadBytes((int)uiCommandLenth - 4);
                        else
                            throw new DeviceCommunicationException(null, "Fehler in bSetData_FromResponse, Paketgröße überschritten", null);
                    }

                    oBinaryReader.Close();
                    oMemoryStream.Close();

                    return true;
                }
                oBinaryReader.Close();
                oMemoryStream.Close();
            }

            return false;
        }

        /// <summary>
        /// Only a two-byte reply is accepted. That array itself becomes ErrorReply, and the result
        /// is true only for 0,0. A null communicator, a null reply or any other length returns
        /// false with the preset 1,0 error.
        /// </summary>
        public virtual bool SendPackage(IDevice_Communicator itfDevice_Communicator)
        {
            m_caErrorReply[0] = (byte)1;        // Kommunikationsfehler
            m_caErrorReply[1] = (byte)0;

            if (itfDevice_Communicator == null)
                return false;

            //send komplette Telegramm
            byte[] baReceivedData = null;
            baReceivedData = itfDevice_Communicator.SendData(GetSendData());

            if (baReceivedData == null)
                return false;
            if (baReceivedData.Length != 2)
                return false;

            m_caErrorReply = baReceivedData;
            if ((baReceivedData[0] == 0) && (baReceivedData[1] == 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends only when the communicator reports OK_Online. The package passes itself to
        /// BeginnSendDataAsync together with the telegram; true means only that the transfer
        /// started. Exceptions from building or starting the transfer are wrapped in
        /// DeviceCommunicationException.
        /// </summary>
        public virtual bool SendPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false;
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            //send komplette Telegramm
            try
            {
                if (!itfDevice_Communicator.BeginnSendDataAsync(this, GetSendData()))
                    return false;
            }
            catch (System.Exception oException)
            {
                throw new DeviceCommunicationException(null, "bSendPackageAsync konnte nicht übertragen", oException);
            }
            return true;
        }


        //Event bei asynchroner Kommunkiation
        public event SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready;

        /// <summary>
        /// Completion state handed to the worker thread. These fields are per instance, and each
        /// call to the raise method overwrites them.
        /// </summary>
        protected IDevice_Communicator m_oSendPackageAsync_Ready_UsedCommunicator;
        protected SendPackageAsync_Ready_EventArgs m_oSendPackageAsync_Ready_EventArgs;
        /// <summary>
        /// Stores the completion and returns at once; parsing and the event run on a new background
        /// thread, which does not keep the process alive and is named after the send command for
        /// tracing.
        /// </summary>
        public virtual void SendPackageAsync_Ready_Raise(object sender, SendPackageAsync_Ready_EventArgs e)
        {
            m_oSendPackageAsync_Ready_UsedCommunicator = sender as IDevice_Communicator;
            m_oSendPackageAsync_Ready_EventArgs = e;
            
            Thread oThread = new Thread(this.SendPackageAsync_Ready_Raise_Thread);
            oThread.Name = "SendPackageAsync_Ready_Raise_Thread for " + this.CommandName_Send;
            oThread.IsBackground = true;
            oThread.Start();
        }
  
        /// <summary>
        /// Parses the received data through the virtual SetData_FromResponse, so subclasses such as
        /// the file package also handle the reply here. A failed parse replaces the args with a
        /// failed (false, null) instance. The communicator's EndSendDataAsync is then called with
        /// its exceptions ignored, and the event is raised in finally on every path.
        /// </summary>
        protected virtual void SendPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                if (!SetData_FromResponse(m_oSendPackageAsync_Ready_EventArgs.ReceivedData))
                    m_oSendPackageAsync_Ready_EventArgs = new SendPackageAsync_Ready_EventArgs(false, null);
                
                //außerhab des eigentlichen Events, da hier Asynchronität abgeschlossen wird -> alternative bei gesonderten Widget überall in DeviceManager_Communicator.SendDataAsyncBegin/Ready einbauen
                try
                {
                    if (m_oSendPackageAsync_Ready_UsedCommunicator != null)
                        m_oSendPackageAsync_Ready_UsedCommunicator.EndSendDataAsync();
                }
                catch
                {
                }
            }
            catch (ThreadAbortException oThreadAbortException)
            {
                // ResetAbort stops the abort from being rethrown at the end of this block, so the
                // thread reaches finally and raises the event with the args it already held.
                Thread.ResetAbort();
                Trace.WriteLine((String)oThreadAbortException.ExceptionState);
            }
            catch (System.Exception oException)
            {
                m_oSendPackageAsync_Ready_EventArgs = new SendPackageAsync_Ready_EventArgs(false, null);
                // No caller on this background thread could catch the error, so it is only
                // traced. The finally block then raises the event with failed args.
                Trace.WriteLine(oException.ToString());
            }
            finally
            {
                // Subscribers run on this background thread, not on the thread that started the
                // transfer.
                if (SendPackageAsync_Ready != null)
                    SendPackageAsync_Ready(this, m_oSendPackageAsync_Ready_EventArgs);
            }                
        }

        /// <summary>
        /// Resets the error to OK only after a non-null reply. From there, SetData_FromResponse
        /// decides the result and overwrites the error if the reply is a two-byte code.
        /// </summary>
        public virtual bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            m_caErrorReply[0] = (byte)1;        // Kommunikationsfehler
            m_caErrorReply[1] = (byte)0;

            if (itfDevice_Communicator == null)
                return false;

            //send Request für komplettes Paket
            byte[] baReceivedData = null;
            baReceivedData = itfDevice_Communicator.RequestData(GetRequestData());

            if (baReceivedData == null)
                return false;

            m_caErrorReply[0] = (byte)0x00;     // OK
            m_caErrorReply[1] = (byte)0x00;     // OK
            return SetData_FromResponse(baReceivedData);
        }

        /// <summary>
        /// Same flow as SendPackageAsync, but the request telegram goes through
        /// BeginnRequestDataAsync, and completion arrives through RequestPackageAsync_Ready_Raise.
        /// </summary>
        public virtual bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false;
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            //send Request für gesamtes Paket
            try
            {
                if (!itfDevice_Communicator.BeginnRequestDataAsync(this, GetRequestData()))
                    return false;
            }
            catch (System.Exception oException)
            {
                throw new DeviceCommunicationException(null, "bRequestPackageAsync konnte nicht übertragen", oException);
            }
            return true;
        }

        //Event bei asynchroner Kommunkiation
        public event RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready;

        protected IDevice_Communicator m_oRequestPackageAsync_Ready_UsedCommunicator;
        protected RequestPackageAsync_Ready_EventArgs m_oRequestPackageAsync_Ready_EventArgs;
        /// <summary>
        /// Like SendPackageAsync_Ready_Raise, it keeps the completion in instance fields and
        /// processes it on a new background thread named after the request command.
        /// </summary>
        public virtual void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {
            m_oRequestPackageAsync_Ready_UsedCommunicator = sender as IDevice_Communicator;
            m_oRequestPackageAsync_Ready_EventArgs = e;
            
            Thread oThread = new Thread(this.RequestPackageAsync_Ready_Raise_Thread);
            oThread.Name = "RequestPackageAsync_Ready_Raise_Thread for " + this.CommandName_Request;
            oThread.IsBackground = true;
            oThread.Start();
        }
        
        /// <summary>
        /// Parses the reply, ends the communicator's request with its exceptions ignored, and
        /// raises RequestPackageAsync_Ready in finally. A failed parse or any other exception sends
        /// failed (false, null) args.
        /// </summary>
        protected virtual void RequestPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                if (!SetData_FromResponse(m_oRequestPackageAsync_Ready_EventArgs.ReceivedData))
                    m_oRequestPackageAsync_Ready_EventArgs = new RequestPackageAsync_Ready_EventArgs(false, null);
              
                //außerhab des eigentlichen Events, da hier Asynchronität abgeschlossen wird -> alternative bei gesonderten Widget überall in DeviceManager_Communicator.SendDataAsyncBegin/Ready einbauen
                if (m_oRequestPackageAsync_Ready_UsedCommunicator != null)
                {
                    try
                    {
                        m_oRequestPackageAsync_Ready_UsedCommunicator.EndRequestDataAsync();
                    }
                    catch
                    {
                    }
                }
            }
            catch (ThreadAbortException oThreadAbortException)
            {
                Thread.ResetAbort();
                Trace.WriteLine((String)oThreadAbortException.ExceptionState);
            }
            catch (System.Exception oException)
            {
                Trace.WriteLine(oException.ToString());
                m_oRequestPackageAsync_Ready_EventArgs = new RequestPackageAsync_Ready_EventArgs(false, null);
            }
            finally
            {
                if (RequestPackageAsync_Ready != null)
                    RequestPackageAsync_Ready(this, m_oRequestPackageAsync_Ready_EventArgs);
            }
        }
        #endregion

        #region Properties Zallevia.Schnittstellen_ETH.ISchnittstellenETH_ICommunicationPackage Members
        public virtual string CommandName_Send
        {
            get { return m_strCommandName_Send; }
            set { m_strCommandName_Send = value; }
        }

        public virtual string CommandName_Request
        {
            get { return m_strCommandName_Request; }
            set { m_strCommandName_Request = value; }
        }

        public virtual ushort Version_Send
        {
            get { return m_usiVersionSend; }
            set { m_usiVersionSend = value; }
        }

        /// <summary>
        /// Read-only, because only SetData_FromResponse sets it from a matching reply; the same
        /// holds for HeaderData_Received.
        /// </summary>
        public virtual ushort Version_Received
        {
            get { return m_usiVersionReceived; }
        }

        public virtual ushort HeaderData_Send
        {
            get { return m_usiHeaderDataSend; }
            set { m_usiHeaderDataSend = value; }
        }

        public virtual ushort HeaderData_Received
        {
            get { return m_usiHeaderDataReceived; }
        }

        public virtual IPEndPoint ReceivedFrom
        {
            get { return m_IPEndPoint_ReceivedFrom; }
            set { m_IPEndPoint_ReceivedFrom = value; }
        }
        #endregion

        #region ErrorReply
        public virtual byte[] ErrorReply
        {
            get { return m_caErrorReply; }
            set { m_caErrorReply = value; }
        }
        #endregion

        #region Data
        public virtual byte[] Data
        {
            get { return m_baData; }
            set { m_baData = value; }
        }

        /// <summary>
        /// Getter maps each byte to the char of the same code and stops at the first zero byte;
        /// bytes 'O','K',0,'X' give "OK". Setter ASCII-encodes the string without adding a
        /// terminator, and ASCII turns non-ASCII characters into '?'.
        /// </summary>
        public string DataAsString
        {
            get
            {
                string strData = "";
                bool bEndFound = false;
                for (int i = 0; i < m_baData.Length && !bEndFound; i++)
                {
                    if (m_baData[i] != (byte)0x00)
                        strData = strData + (char)m_baData[i];
                    else
                        bEndFound = true;
                }
                return strData;
            }
            set
            {
                m_baData = ASCIIEncoding.ASCII.GetBytes(value.ToCharArray());
            }
        }
        
        /// <summary>
        /// The six reserved header bytes; a value assigned here is written as-is, so its length
        /// decides how many bytes GetSendData and GetRequestData emit.
        /// </summary>
        public virtual byte[] Empty
        {
            get { return m_caEmpty; }
            set { m_caEmpty = value; }
        }
        #endregion
    }



    #region Class DeviceManager_DataPackage_File
    /// <summary>
    /// File transfer package with fixed names "-UFILE__" and "-DFILE__". Its payload carries path
    /// type, flag, operation, device file name and file content. The local FileMode decides the
    /// direction: Open reads the local file for sending, and Append, Create or CreateNew write
    /// received content to it.
    /// </summary>
    public class DeviceManager_DataPackage_File : DeviceManager_DataPackage
    {
        #region Fields
        /// <summary>
        /// Written as uint in send telegrams and as int in requests, which gives the same four
        /// bytes, and overwritten from matching replies.
        /// </summary>
        protected int m_iDeviceFilePathType;
        protected string m_strDeviceFile = "";
        protected int m_iDeviceFileFileFlag;
        protected DateTime m_oFileFlag_CheckDate = new DateTime(0);
        protected int m_iDeviceFileFileOperation;

        protected FileInfo m_oLocalFile;
        /// <summary>
        /// Defaults to Open, so GetSendData reads the local file unless another mode is set. Any
        /// mode other than the four handled ones neither reads nor writes a file.
        /// </summary>
        protected FileMode m_eLocalFile_FileMode = FileMode.Open;
        #endregion
        
        #region Constructors
        public DeviceManager_DataPackage_File()
        {
            m_strCommandName_Request = "-UFILE__";
            m_strCommandName_Send = "-DFILE__";
            m_usiVersionSend = 0;
            m_usiVersionReceived = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = (byte)0;
            m_caErrorReply[1] = (byte)0;
        }

        /// <summary>
        /// A null device file becomes "" so ToCharArray in the telegram builders does not fail;
        /// those builders then return null for the empty name.
        /// </summary>
        public DeviceManager_DataPackage_File(FileInfo oLocalFile, int iDeviceFilePathType, string strDeviceFile, int iDeviceFileFileFlag, DateTime oFileFlag_CheckDate, int iDeviceFileFileOperation)
        {
            m_oLocalFile = oLocalFile;
            m_iDeviceFilePathType = iDeviceFilePathType;
            if (strDeviceFile == null)
                m_strDeviceFile = "";
            else
                m_strDeviceFile = strDeviceFile;
            m_iDeviceFileFileFlag = iDeviceFileFileFlag;
            m_oFileFlag_CheckDate = oFileFlag_CheckDate;
            m_iDeviceFileFileOperation = iDeviceFileFileOperation;

            m_strCommandName_Request = "-UFILE__";
            m_strCommandName_Send = "-DFILE__";
            m_usiVersionSend = 0;
            m_usiVersionReceived = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = (byte)0;
            m_caErrorReply[1] = (byte)0;
        }
        ~DeviceManager_DataPackage_File()
        {
            Dispose();
        }
        #endregion

        #region public Properties
        public int DeviceFilePathType
        {
            get { return m_iDeviceFilePathType; }
            set { m_iDeviceFilePathType = value; }
        }
        public string DeviceFile
        {
            get { return m_strDeviceFile; }
            set { m_strDeviceFile = value; }
        }

        public int DeviceFileFileFlag
        {
            get { return m_iDeviceFileFileFlag; }
            set { m_iDeviceFileFileFlag = value; }
        }

        public DateTime FileFlag_CheckDate
        {
            get { return m_oFileFlag_CheckDate; }
            set { m_oFileFlag_CheckDate = value; }
        }

        public int DeviceFileFileOperation
        {
            get { return m_iDeviceFileFileOperation; }
            set { m_iDeviceFileFileOperation = value; }
        }

        public FileInfo LocalFile
        {
            get { return m_oLocalFile; }
            set { m_oLocalFile = value; }
         }
        
        public FileMode LocalFile_FileMode
        {
            get { return m_eLocalFile_FileMode; }
            set { m_eLocalFile_FileMode = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// In Open mode the whole local file becomes the payload, and any failure returns null with
        /// no telegram. In other modes the current Data is sent unchanged. Here the length field
        /// holds the full telegram size, header included, unlike the base class.
        /// </summary>
        public override byte[] GetSendData()
        {
            if (m_eLocalFile_FileMode == FileMode.Open)
            {
                if (m_oLocalFile == null)
                    return null;

                // A fresh FileInfo reads the file's current state, since FileInfo caches Exists
                // from its first query.
                FileInfo oLocalFile = new FileInfo(m_oLocalFile.FullName);
                if (!oLocalFile.Exists)
                    return null;

                FileStream oLocalFileStream = null;
                try
                {
                    oLocalFileStream = oLocalFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (!oLocalFileStream.CanRead)
                    {
                        oLocalFileStream.Close();
                        oLocalFileStream = null;
                        return null;
                    }
                }
                catch
                {
                    return null;
                }

                try
                {
                    m_baData = new byte[oLocalFileStream.Length];
                    // The file is read with one Read call; a short read is treated as failure and
                    // clears the payload.
                    if (oLocalFileStream.Length != oLocalFileStream.Read(m_baData, 0, (int)oLocalFileStream.Length))
                    {
                        m_baData = new byte[0];
                        oLocalFileStream.Close();
                        oLocalFileStream = null;
                        return null;
                    }
                    oLocalFileStream.Close();
                    oLocalFileStream = null;
                }
                catch
                {
                    m_baData = new byte[0];
                    return null;
                }
            }

            // An empty device name yields null, so SendPackage passes null to the communicator's
            // SendData.
            byte[] baDeviceFile = ASCIIEncoding.ASCII.GetBytes(m_strDeviceFile.ToCharArray());
            if (baDeviceFile.Length == 0)
                return null;

            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;
            
            // 42 is the 26-byte header plus four uints. For the name "a.txt" and 10 data bytes:
            // 42+5+4+10+4 = 65 bytes, and the length field is also 65.
            uint uiLenth = (uint)(42 + baDeviceFile.Length + 4 + m_baData.Length + 4);
            byte[] baData = new byte[uiLenth];

            oMemoryStream = new System.IO.MemoryStream(baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            for (int iIndex = 0; iIndex < 8; iIndex++)
            {
                if (m_strCommandName_Send.Length > iIndex)
                    oBinaryWriter.Write((byte)m_strCommandName_Send[iIndex]);
                else
                    oBinaryWriter.Write((byte)'_');
            }
            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);
            oBinaryWriter.Write((ushort)m_usiVersionSend);
            oBinaryWriter.Write((ushort)m_usiHeaderDataSend);
            oBinaryWriter.Write((byte[])m_caEmpty);
            oBinaryWriter.Write((uint)uiLenth);

            oBinaryWriter.Write((uint)m_iDeviceFilePathType);
            oBinaryWriter.Write((uint)m_iDeviceFileFileFlag);
            oBinaryWriter.Write((uint)m_iDeviceFileFileOperation);
            oBinaryWriter.Write((uint)baDeviceFile.Length);
            oBinaryWriter.Write((byte[])baDeviceFile);
            oBinaryWriter.Write((uint)m_baData.Length);
            oBinaryWriter.Write((byte[])m_baData);
            oBinaryWriter.Write((uint)0);

            oBinaryWriter.Close();
            oMemoryStream.Close();
            
            return baData;
        }
        /// <summary>
        /// The length field here counts only the bytes after the header. For the name "a.txt":
        /// 4+4+4+4+5+4+4 = 29, and the buffer is 55 bytes. The body carries the four int fields,
        /// the name, a zero int and the zero trailer.
        /// </summary>
        public override byte[] GetRequestData()
        {
            byte[] baDeviceFile = ASCIIEncoding.ASCII.GetBytes(m_strDeviceFile.ToCharArray());
            if (baDeviceFile.Length == 0)
                return null;

            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;

            uint uiLenth = (uint)(4 + 4 + 4 + 4 + baDeviceFile.Length + 4 + 4);
            byte[] baData = new byte[26 + uiLenth];

            oMemoryStream = new System.IO.MemoryStream(baData, 0, baData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            for (int iIndex = 0; iIndex < 8; iIndex++)
            {
                if (m_strCommandName_Request.Length > iIndex)
                    oBinaryWriter.Write((byte)m_strCommandName_Request[iIndex]);
                else
                    oBinaryWriter.Write((byte)'_');
            }
            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);
            oBinaryWriter.Write((ushort)m_usiVersionSend);
            oBinaryWriter.Write((ushort)m_usiHeaderDataSend);
            oBinaryWriter.Write((byte[])m_caEmpty);
            oBinaryWriter.Write((uint)uiLenth);

            oBinaryWriter.Write(m_iDeviceFilePathType);
            oBinaryWriter.Write(m_iDeviceFileFileFlag);
            oBinaryWriter.Write(m_iDeviceFileFileOperation);
            oBinaryWriter.Write(baDeviceFile.Length);
            oBinaryWriter.Write((byte[])baDeviceFile);
            oBinaryWriter.Write((int)0);        //Write DateTime
            oBinaryWriter.Write((uint)0);
            oBinaryWriter.Close();
            oMemoryStream.Close();

            return baData;            
        }

        /// <summary>
        /// Same two-byte and name checks as the base, except that an empty request name is never
        /// adopted. A matching telegram with a length field of at least 20 then supplies the file
        /// fields, the name and the content, read by their own embedded lengths rather than by the
        /// length field.
        /// </summary>
        public override bool SetData_FromResponse(byte[] baReceivedData)
        {
            if (baReceivedData == null)
                return false;
            if (baReceivedData.Length < 2)
                return false;

            if (baReceivedData.Length == 2)
            {
                m_caErrorReply = new byte[2];
                baReceivedData.CopyTo(m_caErrorReply, 0);
 
                if ((baReceivedData[0] == 0) && (baReceivedData[1] == 0))
                    return true;
                else
                    return false;
            }

            m_caErrorReply = new byte[2];
            m_caErrorReply[0] = (byte)0x00;     // OK
            m_caErrorReply[1] = (byte)0x00;     // OK

            if (baReceivedData.Length <= 22)
                return false;

            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryReader oBinaryReader = null;

            oMemoryStream = new System.IO.MemoryStream(baReceivedData, 0, baReceivedData.Length);
            oBinaryReader = new System.IO.BinaryReader(oMemoryStream);

            string strCommandName_Response = string.Empty;

            for (int iIndex = 0; iIndex < 8; iIndex++)
                strCommandName_Response = strCommandName_Response + (Char)(oBinaryReader.ReadByte());

            if (strCommandName_Response != m_strCommandName_Request)
            {
                oBinaryReader.Close();
                oMemoryStream.Close();
                return false;
            }

            oBinaryReader.ReadInt16();                          
            oBinaryReader.ReadInt16();                          
            m_usiVersionReceived = oBinaryReader.ReadUInt16();
            m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();

            m_caEmpty = new byte[6];
            for (int iIndex = 0; iIndex < 6; iIndex++)
                m_caEmpty[iIndex] = oBinaryReader.ReadByte();
            
            uint uiCommandLenth = oBinaryReader.ReadUInt32();
            if (uiCommandLenth >= 20)
            {
                m_iDeviceFilePathType = oBinaryReader.ReadInt32();
                m_iDeviceFileFileFlag = oBinaryReader.ReadInt32();
                m_iDeviceFileFileOperation = oBinaryReader.ReadInt32();
                
                int iDeviceFileLenth = oBinaryReader.ReadInt32();
                byte[] baDeviceFile = oBinaryReader.ReadBytes(iDeviceFileLenth);

                // The name is replaced only if all announced bytes were read and the length is
                // positive; decoding stops at the first zero byte, so "a.txt" followed by padding
                // zeros gives "a.txt".
                if (baDeviceFile.Length >= iDeviceFileLenth)
                {
                    if (iDeviceFileLenth > 0)
                    {
                        m_strDeviceFile = "";
                        bool bEndFound = false;
                        for (int i = 0; i < baDeviceFile.Length && !bEndFound; i++)
                        {
                            if (baDeviceFile[i] != (byte)0x00)
                                m_strDeviceFile = m_strDeviceFile + (char)baDeviceFile[i];
                            else
                                bEndFound = true;
                        }
                    }
                }

                int iDataLenth = oBinaryReader.ReadInt32();
                m_baData = oBinaryReader.ReadBytes(iDataLenth);
            }
            
            oBinaryReader.Close();
            oMemoryStream.Close();

            // For writing modes the received payload goes to the local file; a null LocalFile or
            // any I/O exception makes the whole call return false even though parsing succeeded.
            if (m_eLocalFile_FileMode == FileMode.Append || m_eLocalFile_FileMode == FileMode.Create || m_eLocalFile_FileMode == FileMode.CreateNew)
            {
                if (m_oLocalFile == null)
                    return false;

                try
                {
                    FileInfo oLocalFile = new FileInfo(m_oLocalFile.FullName);
                    // With CreateNew an existing file is left untouched and the call still returns
                    // true, since opening it with CreateNew would throw.
                    if ((oLocalFile.Exists) && (m_eLocalFile_FileMode == FileMode.CreateNew))
                        return true;
                    
                    // Append adds to the end, Create truncates or creates, and CreateNew creates a
                    // new file.
                    FileStream oLocalFileStream = oLocalFile.Open(m_eLocalFile_FileMode, FileAccess.Write);
                    if (!oLocalFileStream.CanWrite)
                        return false;

                    oLocalFileStream.Write(m_baData, 0, m_baData.Length);
                    oLocalFileStream.Flush();
                    oLocalFileStream.Close();
                    oLocalFileStream = null;
                }
                catch (Exception oException)
                {
                    Trace.WriteLine(oException.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same flow as the base RequestPackage, using this class's request telegram and response
        /// parser.
        /// </summary>
        public override bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            m_caErrorReply[0] = (byte)1;        // Kommunikationsfehler
            m_caErrorReply[1] = (byte)0;

            if (itfDevice_Communicator == null)
                return false;

            //send Request für komplettes Paket
            byte[] baReceivedData = null;
            try
            {
                baReceivedData = itfDevice_Communicator.RequestData(GetRequestData());
            }
            catch (Exception oException)
            {
                throw oException;
            }

            if (baReceivedData == null)
                return false;

            m_caErrorReply[0] = (byte)0x00;     // OK
            m_caErrorReply[1] = (byte)0x00;     // OK
            return SetData_FromResponse(baReceivedData);
        }
        #endregion    
    }
    #endregion

    #region Class DeviceManager_CommandPackage
    /// <summary>
    /// Command package: sends under "-C" plus the name and has no request side. Its request
    /// overrides return null or false, and the raise override does nothing, so
    /// RequestPackageAsync_Ready never fires from here.
    /// </summary>
    public class DeviceManager_CommandPackage : DeviceManager_DataPackage
    {
        public DeviceManager_CommandPackage(string strPackageName)
        {
            m_strCommandName_Send = "-C" + strPackageName;
            m_strCommandName_Request = "";
            m_usiVersionSend = 0;
            m_usiVersionReceived = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = (byte)0;
            m_caErrorReply[1] = (byte)0;
        }
        ~DeviceManager_CommandPackage()
        {
            Dispose();
        }
        
        public override byte[] GetRequestData()
        {
            return null;
        }

        public override bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            return false;
        }

        /// <summary>
        /// No thread is started and no event is raised, so the communicator's EndRequestDataAsync
        /// is not called by this package.
        /// </summary>
        public override void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {
            return;
        }

        public override bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            return false;
        }
    }
    #endregion
}
