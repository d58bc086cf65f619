using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    /// <summary>
    /// Klasse für die Kommunikation mit der IC-Firmware
    /// </summary>
    public class Device_DataPackage : ICommunicationPackage
    {
        #region Private Member
        #endregion


        #region Protected Member
        /// <summary>
        /// automatisich gesetzte Strings-Eigenschaft zum Einstellen des Kommandonamens, der gesendet wird
        /// </summary>
        protected string m_strCommandName_Send = null;

        /// <summary>
        /// automatisich gesetzte Strings-Eigenschaft zum Einstellen des Kommandonamens, der id Antwort zu retournieren ist
        /// </summary>
        protected string m_strCommandName_Request;

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einstellen der zu sendende Versionsnummer
        /// </summary>
        protected ushort m_usiVersionSend;

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft mit der empfangenen Versionsnummer
        /// </summary>
        protected ushort m_usiVersionReceived;

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einstellen der zu sendende Headerdatas
        /// </summary>
        protected ushort m_usiHeaderDataSend;

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft mit den empfangenen Headerdatas
        /// </summary>
        protected ushort m_usiHeaderDataReceived;


        /// <summary>
        /// Eventhandler zur Signatilsierung des Endei einer asynchronen Datenübertragung 
        /// </summary>
        private SendPackageAsync_ReadyEventHandler SendPackageAsync_ReadyEventHandler = null;

        /// <summary>
        /// Referenz auf das sendende Objekt bei einer asynchronen Datenübertragung 
        /// </summary>
        protected object m_oSendPackageAsync_Ready_Sender;

        /// <summary>
        /// Daten falls asynchone Kommunikation
        /// </summary>
        protected SendPackageAsync_Ready_EventArgs m_oSendPackageAsync_Ready_EventArgs;



        /// <summary>
        /// Eventhandler zur Signatilsierung des Endei einer asynchronen Datenübertragung 
        /// </summary>
        private RequestPackageAsync_ReadyEventHandler RequestPackageAsync_ReadyEventHandler = null;

        /// <summary>
        /// Referenz auf das anfragende Objekt bei einer asynchronen Datenübertragung 
        /// </summary>
        protected object m_oRequestPackageAsync_Ready_Sender;

        /// <summary>
        /// Daten falls asynchone Kommunikation
        /// </summary>
        protected RequestPackageAsync_Ready_EventArgs m_oRequestPackageAsync_Ready_EventArgs;



        /// <summary>
        /// Bytearry für die leeren Headerbytes
        /// </summary>
        protected byte[] m_caEmpty = new byte[6];

        /// <summary>
        /// Bytearry für die Fehlerantwort
        /// </summary>
        protected byte[] m_caErrorReply = new byte[2];

        /// <summary>
        /// Datastring
        /// </summary>
        protected byte[] m_baData = new byte[0];
        #endregion


        #region Construction and Destruction
        /// <summary>
        /// Standartkonstruktor
        /// </summary>
        /// <param name="strPackageName">Slotbezeichnung im SingleBoxSystem_M</param>
        public Device_DataPackage(string strPackageName)
            : base()
        {

            // Request packets carry "-U" and send packets "-D" before the slot name; both are cut
            // or padded to 8 bytes when written, so only the first 6 characters of the slot name
            // reach the header.
            m_strCommandName_Request = "-U" + strPackageName;
            m_strCommandName_Send = "-D" + strPackageName;
            m_usiVersionSend = 0x00;
            m_usiVersionReceived = 0x00;
            m_usiHeaderDataSend = 0x00;
            m_usiHeaderDataReceived = 0x00;
            // A two-byte reply of 00 00 counts as success, so a new package starts in the success
            // state.
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00; 

        }

        /// <summary>
        /// Standartkonstruktor
        /// </summary>
        public Device_DataPackage()
            : base()
        {
            // With empty names all 8 name bytes go out as '_', and a reply is only accepted when
            // its name is likewise 8 '_' bytes.
            m_strCommandName_Request = "";
            m_strCommandName_Send = "";
            m_usiVersionSend = 0x00;
            m_usiVersionReceived = 0x00;
            m_usiHeaderDataSend = 0x00;
            m_usiHeaderDataReceived = 0x00;
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00;
        }
        #endregion


     
        #region Public Methods
        /// <summary>
        /// Retourniert die Daten, welche auf den IC-Slot gesendet werden müssen
        /// </summary>
        /// <returns>Bytearry mit den zu sendenden Daten(nil bei fehler)</returns>
        protected virtual byte[] GetSendData()
        {
            // 26 header bytes plus payload plus a 4-byte checksum; with 10 data bytes the packet
            // is 40 bytes long.
            UInt32 uiPacketSize = (UInt32)(26 + m_baData.Length + 4);
            byte[] baSendData = new byte[uiPacketSize];

            MemoryStream oMemStream = null;
            BinaryWriter oMemWriter = null;

            // The stream wraps the fixed array, so writing more than uiPacketSize bytes would
            // throw rather than grow the buffer.
            oMemStream = new MemoryStream(baSendData, 0, baSendData.Length);
            oMemWriter = new BinaryWriter(oMemStream);

            // The name field is always exactly 8 bytes: longer names are cut, shorter ones are
            // padded with '_'. Each char is cast to one byte, so only its low byte is written.
            for (int i = 0; i < 8; i++)
            {
                if (m_strCommandName_Send.Length > i)
                    oMemWriter.Write((byte)m_strCommandName_Send[i]);
                else
                    oMemWriter.Write((byte)'_');
            }

            // Header layout after the name, all little-endian as BinaryWriter writes it: 2 fill
            // bytes, 2 bytes holding 1, version, header data, then 6 reserved bytes, giving
            // 8+2+2+2+2+6 = 22 bytes before the length field.
            oMemWriter.Write((UInt16)0); // Fill

            oMemWriter.Write((UInt16)1); // FIXed
            oMemWriter.Write(m_usiVersionSend);

            oMemWriter.Write(m_usiHeaderDataSend);
            // m_caEmpty must stay 6 bytes long or every later field shifts; it is refilled from
            // each accepted response.
            oMemWriter.Write(m_caEmpty);

            // The length counts the payload plus the 4 checksum bytes but not the 26-byte header;
            // 10 data bytes give 14.
            oMemWriter.Write((UInt32)(m_baData.Length + 4));

            oMemWriter.Write(m_baData); // WriteData

            // The checksum field is written as zero.
            oMemWriter.Write((UInt32)0); // CheckSum

            oMemWriter.Close();
            oMemStream.Close();

            return baSendData;

        }

        /// <summary>
        /// Retourniert die Daten, welche auf den IC-Slot gesendet werden müssen
        /// </summary>
        /// <returns>Bytearry mit den zu sendenden Daten(nil bei fehler)</returns>
        public virtual byte[] GetRequestData()
        {
            // A request has no payload, only the 26-byte header and the 4-byte checksum.
            UInt32 uiPacketSize = (UInt32)(26 + 4);
            byte[] baSendData = new byte[uiPacketSize];
            


            MemoryStream oMemStream = null;
            BinaryWriter oMemWriter = null;

            oMemStream = new MemoryStream(baSendData, 0, baSendData.Length);
            oMemWriter = new BinaryWriter(oMemStream);



            for (int i = 0; i < 8; i++)
            {
                if (m_strCommandName_Request.Length > i)
                    oMemWriter.Write((byte)m_strCommandName_Request[i]);
                else
                    oMemWriter.Write((byte)'_');
            }

            oMemWriter.Write((UInt16)0); // Fill

            oMemWriter.Write((UInt16)1); // FIXed
            oMemWriter.Write(m_usiVersionSend);

            oMemWriter.Write(m_usiHeaderDataSend);
            oMemWriter.Write(m_caEmpty);

            // Yields 4, matching the send-packet rule with an empty payload.
            oMemWriter.Write((UInt32)(uiPacketSize - 26));

            oMemWriter.Write((UInt32)0); // CheckSum

            oMemWriter.Close();
            oMemStream.Close();

            return baSendData;
        }

        /// <summary>
        /// Übernimmt die Daten aus der Antwort des IC-Slots
        /// </summary>
        /// <param name="baReceivedData">empfangene Daten</param>
        /// <returns>true bei ok</returns>
        protected virtual bool SetData_FromResponse(byte[] baReceivedData)
        {
            // Null, empty and one-byte replies all count as failure and leave m_caErrorReply
            // unchanged.
            if(baReceivedData == null)
                return false;
            if (baReceivedData.Length < 2)
                return false;

            // A reply of exactly two bytes is a status code, not a packet; it is stored as the
            // error reply and only 00 00 means success.
            if (baReceivedData.Length == 2)
            {
                // Slot not available etc.
                m_caErrorReply = new byte[2];
                baReceivedData.CopyTo(m_caErrorReply, 0);

                if (baReceivedData[0] == 0x00 && baReceivedData[1] == 0x00)
                    return true;
                else
                    return false;                
            }

            // Any longer reply resets the error reply to success before parsing, even if the parse
            // later fails.
            m_caErrorReply = new byte[2];
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00;            

            // At least 23 bytes are needed here, although the fixed header read below takes 26; a
            // reply of 23 to 25 bytes would run out of data in BinaryReader and throw.
            if (baReceivedData.Length > 22)
            {
                MemoryStream oMemStream = null;
                BinaryReader oMemReader = null;

                oMemStream = new MemoryStream(baReceivedData, 0, baReceivedData.Length);
                oMemReader = new BinaryReader(oMemStream);

                string strCommandName = string.Empty;



                for (int i = 0; i < 8; i++)
                    strCommandName = strCommandName + (char)oMemReader.ReadByte();


                // Replies whose 8-byte name differs from the request name return false without
                // changing version, header data or Data.
                if (strCommandName == (m_strCommandName_Request + "________").Substring(0, 8))
                {
                    // Fill // Fixed
                    oMemReader.ReadInt16(); oMemReader.ReadInt16();

                    m_usiVersionReceived = oMemReader.ReadUInt16();

                    m_usiHeaderDataReceived = oMemReader.ReadUInt16();
                    m_caEmpty = new byte[6];
                    for (int i = 0; i < 6; i++)
                        m_caEmpty[i] = oMemReader.ReadByte();


                    // The length includes the 4 checksum bytes, so a value of 14 reads 10 payload
                    // bytes; the checksum itself is never read or checked.
                    UInt32 uiPacketSize = oMemReader.ReadUInt32();



                    // A length of 4 or less leaves m_baData as it was. ReadBytes returns fewer
                    // bytes when the reply is shorter than the length claims.
                    if (uiPacketSize > 4)
                        if (uiPacketSize < 0x7FFFFFFF)
                            m_baData = oMemReader.ReadBytes((int)uiPacketSize - 4);
                        else
                            throw new DeviceCommunicationException(null, "Fehler in bSetData_FromResponse, Paketgröße überschritten", null);


                    

                    oMemReader.Close();
                    oMemStream.Close();
                    
                    return true;
                }

                
            }

            

            return false;
        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene durch
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public virtual bool SendPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // Preset to 01 00 so every early return below leaves a non-success error reply.
            m_caErrorReply[0] = 0x01;
            m_caErrorReply[1] = 0x00;

            if (itfDevice_Communicator == null)
                return false;

            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            // Versenden
            byte[] baReceivedData = null;
            baReceivedData = itfDevice_Communicator.SendData(GetSendData());
            if (baReceivedData == null)
                return false;
            // A send is only answered by a two-byte status; any other length is a failure and
            // leaves the 01 00 preset.
            if (baReceivedData.Length != 2)
                return false;

            m_caErrorReply = baReceivedData;

            // Schauen ob alles ok
            if (baReceivedData[0] == 0x00 && baReceivedData[1] == 0x00)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene asynchron durch
        /// falls ereignis SendPackageAsync_Ready nich null dann wird dieses aufgrufen und nach finnish das Command signalisiert
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public virtual bool SendPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false;

            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            // Versenden
            try
            {
                // Completion does not come back here; the communicator reports it later through
                // SendPackageAsync_Ready_Raise.
                if (itfDevice_Communicator.BeginnSendDataAsync(this, GetSendData()) == false)
                    return false;
            }
            catch (Exception e)
            {
                throw new DeviceCommunicationException(null, "bSendPackageAsync konnte nicht übertragen", e);
            }

            return true;
        }

        /// <summary>
        /// Delegate bei beenden einer SendPackageAsync Anforderung 
        /// </summary>
        public event SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready
        {
            // Synchronized locks on this instance, so adding and removing handlers cannot race
            // each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SendPackageAsync_ReadyEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SendPackageAsync_ReadyEventHandler -= value;
            }
        }

        /// <summary>
        /// Führt Methode SendPackageAsync_Ready aus
        /// </summary>
        /// <param name="sender"></param>
        public virtual void SendPackageAsync_Ready_Raise(object sender, SendPackageAsync_Ready_EventArgs e)
        {

            // Fehlermanagement duch den Thread abgeben
            m_oSendPackageAsync_Ready_Sender = sender; // Referenz auf Sender im Member merken
            // The reply is passed to the worker thread through members, so a second completion
            // before the thread runs overwrites the first one's sender and data.
            m_oSendPackageAsync_Ready_EventArgs = e;   // Daten mir zur verfügungstellen

            // Thread starten der das Event auslöst
            Thread thr = new Thread(new ThreadStart(this.SendPackageAsync_Ready_Raise_Thread));
            thr.Name = "SendPackageAsync_Ready_Raise_Thread for " + this.CommandName_Send;
            // A background thread does not keep the process alive if the application exits while a
            // handler still runs.
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Slave-Routine für asynchrones Eventhandling (erforderlich, um abortThread sauber abzufangen)
        /// </summary>
        protected virtual void SendPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                // The parse result is not passed on; handlers see the outcome through Data,
                // ErrorReply and the event arguments.
                bool bReadDataOk = this.SetData_FromResponse(m_oSendPackageAsync_Ready_EventArgs.ReceivedData);


                // Aufrufer benachrichtigen
                if (m_oSendPackageAsync_Ready_Sender is IDevice_Communicator)
                {
                    try
                    {
                        // Programm freigeben
                        ((IDevice_Communicator)m_oSendPackageAsync_Ready_Sender).EndSendDataAsync();
                    }
                    catch (ThreadAbortException)
                    {
                        // An abort raised while releasing the communicator is cancelled so the
                        // event below is still raised.
                        Thread.ResetAbort();

                    }

                }

                if (SendPackageAsync_ReadyEventHandler != null)
                {
                    // Ereignis signalisieren
                    SendPackageAsync_ReadyEventHandler(this.m_oSendPackageAsync_Ready_Sender, this.m_oSendPackageAsync_Ready_EventArgs);

                }

                


            }
            catch (ThreadAbortException oExc)
            {
                // ResetAbort keeps the abort from ending the thread after this block;
                // ExceptionState is cast to string, so an abort state of another type would throw
                // here.
                Thread.ResetAbort();
                Trace.WriteLine((string)oExc.ExceptionState);

            }
            catch (Exception e)
            {
                // Errors are only traced, since no caller could catch them on this background thread.
                Trace.WriteLine("Fehler in SendPackageAsync_Ready_Raise: " + e.ToString());
            }
        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene durch
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public virtual bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // Preset to 01 00 so early returns report failure; the preset is only cleared once a
            // reply arrives.
            m_caErrorReply[0] = 0x01;
            m_caErrorReply[1] = 0x00;

            if (itfDevice_Communicator == null)
                return false;

            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            // Versenden
            byte[] baReceivedData = null;


            try
            {
                baReceivedData = itfDevice_Communicator.RequestData(GetRequestData());
            }
            catch (Exception e)
            {
                throw e;
            }


            if (baReceivedData == null)
                return false;

            // Cleared before parsing because SetData_FromResponse overwrites it for two-byte and
            // longer replies alike.
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00;

            return SetData_FromResponse(baReceivedData);
        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene asynchron durch
        /// falls ereignis SendPackageAsync_Ready nich null dann wird dieses aufgrufen und nach finnish das Command signalisiert
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public virtual bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {

            if (itfDevice_Communicator == null)
                return false;

            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false;

            // Versenden
            try
            {
                // The communicator is expected to call RequestPackageAsync_Ready_Raise with the
                // reply later.
                if (itfDevice_Communicator.BeginnRequestDataAsync(this, GetRequestData()) == false)
                    return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine("bRequestPackageAsync konnte nicht übertragen");
                throw new DeviceCommunicationException(null, "bRequestPackageAsync konnte nicht übertragen", e);
            }

            return true;
        }

        /// <summary>
        /// Delegate bei beenden einer RquestPackageAsync Anforderung 
        /// </summary>
        public event RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.RequestPackageAsync_ReadyEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.RequestPackageAsync_ReadyEventHandler -= value;
            }
        }

        /// <summary>
        /// Führt Methode RequestPackageAsync_Ready aus
        /// </summary>
        /// <param name="sender"></param>
        public virtual void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {
            // Fehlermanagement duch den Thread abgeben
            m_oRequestPackageAsync_Ready_Sender = sender; // Referenz auf Sender im Member merken
            // Same handoff as on the send path: the members are overwritten by each completion.
            m_oRequestPackageAsync_Ready_EventArgs = e;   // Daten mir zur verfügungstellen

            // Thread starten der das Event auslöst
            Thread thr = new Thread(new ThreadStart(this.RequestPackageAsync_Ready_Raise_Thread));
            thr.Name = "RequestPackageAsync_Ready_Raise_Thread for " + this.CommandName_Request;
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Slave-Routine für asynchrones Eventhandling (erforderlich, um abortThread sauber abzufangen)
        /// </summary>
        protected virtual void RequestPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                bool bReadDataOk = this.SetData_FromResponse(m_oRequestPackageAsync_Ready_EventArgs.ReceivedData);


                // Aufrufer benachrichtigen
                if (m_oRequestPackageAsync_Ready_Sender is IDevice_Communicator)
                {
                    try
                    {
                        // Programm freigeben
                        if (m_oRequestPackageAsync_Ready_Sender is IDevice_Communicator)
                            ((IDevice_Communicator)m_oRequestPackageAsync_Ready_Sender).EndRequestDataAsync();
                    }
                    catch
                    {

                    }

                    

                }

                if (RequestPackageAsync_ReadyEventHandler != null)
                {
                    // Ereignis signalisieren
                    RequestPackageAsync_ReadyEventHandler(this.m_oRequestPackageAsync_Ready_Sender, this.m_oRequestPackageAsync_Ready_EventArgs);

                }

                

            }
            catch (ThreadAbortException oExc)
            {
                Thread.ResetAbort();
                Trace.WriteLine((string)oExc.ExceptionState);

            }
            catch (Exception e)
            {
                Trace.WriteLine("Fehler in RequestPackageAsync_Ready_Raise: " + e.ToString());
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// automatisich gesetzte Long-Strings-Eigenschaft zum Einlesen des Kommandonamens, der gesendet wird
        /// </summary>
        public virtual string CommandName_Send
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_strCommandName_Send; }
            set { m_strCommandName_Send = value; }
        }

        /// <summary>
        /// automatisich gesetzte Long-Strings-Eigenschaft zum Einlesen des Kommandonamens, der id Antwort zu retournieren ist
        /// </summary>
        public virtual string CommandName_Request
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_strCommandName_Request; }
            set { m_strCommandName_Request = value; }
        }

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einlesen der Versionsnummer des Kommandos
        /// </summary>
        public virtual UInt16 Version_Send
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_usiVersionSend; }
            set { m_usiVersionSend = value; }
        }

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einlesen der Versionsnummer des Kommandos
        /// </summary>
        public virtual UInt16 Version_Received
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_usiVersionReceived; }
        }

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einlesen Der Hederdaten
        /// </summary>
        public virtual UInt16 HeaderData_Send
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_usiHeaderDataSend; }
            set { m_usiHeaderDataSend = value; }
        }

        /// <summary>
        /// automatisich gesetzte u_int-Eigenschaft zum Einlesen Der Hederdaten
        /// </summary>
        public virtual UInt16 HeaderData_Received
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_usiHeaderDataReceived; }
        }






        /// <summary>
        /// Anbindung für Member m_caErrorReply (Fehlerantwort)
        /// </summary>
        public virtual byte[] ErrorReply
        {
            get { return m_caErrorReply; }
            set { m_caErrorReply = value; }
        }

        /// <summary>
        /// automatisich gesetzte byte-Arry-Eigenschaft zum Einlesen der zu sendenen Daten bzw. zum auslesen der ereigneten Daten
        /// </summary>
        public virtual byte[] Data
        {
            // Methoden zum Zugriff auf die Eigenschaft
            get { return m_baData; }
            set { m_baData = value; }
        }

        #endregion
    }

    /// <summary>
    /// Klasse für die Kommando-Kommunikation mit der IC-Firmware
    /// </summary>
    public class Device_CommandPackage : Device_DataPackage
    {
        #region Private Member
        #endregion


        #region Protected Member
        #endregion


        #region Construction and Destruction
        /// <summary>
        /// Standartkonstruktor
        /// </summary>
        public Device_CommandPackage(string strPackageName)
            : base()
        {
            // Command packets carry "-C" and have no request name, so every request path of this
            // class is switched off below.
            m_strCommandName_Send = "-C" + strPackageName;
            m_strCommandName_Request = "";
            m_usiVersionSend = 0x00;
            m_usiVersionReceived = 0x00;
            m_usiHeaderDataSend = 0x00;
            m_usiHeaderDataReceived = 0x00;
            m_caErrorReply[0] = 0x00;
            m_caErrorReply[1] = 0x00;
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Retourniert die Daten, welche auf den IC-Slot gesendet werden müssen
        /// </summary>
        /// <returns>Bytearry mit den zu sendenden Daten(nil bei fehler)</returns>
        public override byte[] GetRequestData()
        {
            // Returning null keeps a command package from building a request packet.
            return null;
        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene durch
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public override bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // Command packages are never requested, so this always reports failure.
            return false;
        }

        /// <summary>
        /// Methode bei beenden einer asynchronen Anfrage
        /// </summary>
        public override void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {

        }

        /// <summary>
        /// Führt den Datenaustausch auf Kommandoebene asynchron durch
        /// falls ereignis SendPackageAsync_Ready nich null dann wird dieses aufgrufen und nach finnish das Command signalisiert
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true bei ok</returns>
        public override bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {

            return false;
        }
        #endregion


    }
}
