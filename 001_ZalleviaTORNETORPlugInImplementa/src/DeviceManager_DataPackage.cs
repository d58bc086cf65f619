/*
 * Encodes a package into a binary frame for a device communicator and decodes replies into its
 * fields. A frame holds an 8-byte name, the 16-bit values 0 and 1, version, header data, six
 * reserved bytes, a 32-bit length (payload plus 4), the payload and a 32-bit zero. Send frames
 * carry the "-D" name and the payload, and request frames carry the "-U" name and no payload. Sync
 * calls decode the reply at once. Async calls only start the transfer; the *_Ready_Raise methods
 * later store sender and args per direction and raise the event on a background thread.
 */
using System.Net;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Klasse zum Kodieren/Dekodieren u. Transfer eines Datenpakets zum/vom DeviceManager
    /// </summary>
    public class DeviceManager_DataPackage : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage
    {
        /// <summary>
        /// Name written into the 8-byte name field of send frames; it is "-D" plus the package name
        /// by default.
        /// </summary>
        protected string                                                                                            m_strCommandName_Send;
        /// <summary>
        /// Name written into request frames and expected back in reply frames. When it is empty,
        /// SetData_FromResponse adopts the name of the first frame it decodes.
        /// </summary>
        protected string                                                                                            m_strCommandName_Request;

        /// <summary>
        /// Version and header data are written into outgoing frames. The *Received pair holds the
        /// values last decoded from a matching reply.
        /// </summary>
        protected ushort                                                                                            m_usiVersionSend;
        protected ushort                                                                                            m_usiVersionReceived;
        protected ushort                                                                                            m_usiHeaderDataSend;
        protected ushort                                                                                            m_usiHeaderDataReceived;
        /// <summary>
        /// Six reserved frame bytes, written as-is by both encoders and replaced with the received
        /// ones on decode. Both encoders size their buffer for exactly six, so the array must keep
        /// that length.
        /// </summary>
        protected byte[]                                                                                            m_caEmpty = new byte[6];
        /// <summary>
        /// Two-byte status of the last exchange, where 0,0 means success. The send and request
        /// methods preset it to 1,0, so an early return leaves a failure code.
        /// </summary>
        protected byte[]                                                                                            m_caErrorReply = new byte[2];
        /// <summary>
        /// Payload of send frames and target of decoded reply data. It starts empty rather than
        /// null so the encoders can take its length.
        /// </summary>
        protected byte[]                                                                                            m_baData = new byte[0];

        protected IPEndPoint                                                                                        m_IPEndPoint_ReceivedFrom;

        protected bool                                                                                              m_bIsDisposed = false;


        /// <summary>
        /// Communicator and event args handed to SendPackageAsync_Ready_Raise, kept for its worker
        /// thread. There is a single slot per direction, so the worker reads whatever the most
        /// recent Raise call stored.
        /// </summary>
        protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator                             m_oSendPackageAsync_Ready_UsedCommunicator = null;
        protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs                 m_oSendPackageAsync_Ready_EventArgs = null;
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler                 m_oSendPackageAsync_Ready_Event;

        /// <summary>
        /// Same pair for the request direction, filled by RequestPackageAsync_Ready_Raise.
        /// </summary>
        protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator                             m_oRequestPackageAsync_Ready_UsedCommunicator = null;
        protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs             m_oRequestPackageAsync_Ready_EventArgs = null;
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler             m_oRequestPackageAsync_Ready_Event;


        #region "Konstruktion/Destruktion"
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DeviceManager_DataPackage(string strPackageName)
        {
            // The prefixes tell the two directions apart. Once the encoders pad to 8 bytes,
            // package "ABC" requests as "-UABC___" and sends as "-DABC___".
            this.m_strCommandName_Request = "-U" + strPackageName;
            this.m_strCommandName_Send = "-D" + strPackageName;

            this.m_usiVersionSend = 0;
            this.m_usiVersionReceived = 0;
            this.m_usiHeaderDataSend = 0;
            this.m_usiHeaderDataReceived = 0;
            this.m_caErrorReply[0] = 0;
            this.m_caErrorReply[1] = 0;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DeviceManager_DataPackage()
        {
            // With both names empty, send frames carry "________" as their name, and the request
            // name is taken from the first decoded reply.
            this.m_strCommandName_Request = "";
            this.m_strCommandName_Send = "";

            this.m_usiVersionSend = 0;
            this.m_usiVersionReceived = 0;
            this.m_usiHeaderDataSend = 0;
            this.m_usiHeaderDataReceived = 0;
            this.m_caErrorReply[0] = 0;
            this.m_caErrorReply[1] = 0;
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~DeviceManager_DataPackage()
        {
            // The finalizer runs the same cleanup as an explicit Dispose.
            this.Dispose();
        }
        #endregion
        #region "ICommunicationPackage member"
        /// <summary>
        /// Liefert, ob das Package bereits disposed wurde.
        /// </summary>
        public bool IsDisposed()
        {
            return this.m_bIsDisposed;
        }

        /// <summary>
        /// Diese Methode schließt das Package im CommondPackage
        /// </summary>
        public virtual void Dispose()
        {
            // The flag makes repeated calls, including the one from the finalizer, do nothing.
            // Event subscriptions are not removed here.
            if (this.m_bIsDisposed)
                return;
            this.m_bIsDisposed = true;

            // The payload is reset to an empty array, not null, so GetSendData and DataAsString
            // still find a length after disposal.
            this.m_baData = new byte[0];

            this.m_oRequestPackageAsync_Ready_UsedCommunicator = null;
            this.m_oRequestPackageAsync_Ready_EventArgs = null;

            this.m_oSendPackageAsync_Ready_UsedCommunicator = null;
            this.m_oSendPackageAsync_Ready_EventArgs = null;
        }
        #endregion

        #region "methode."
        /// <summary>
        /// Diese Methode kodiert ein Datenpaket in ein byte-Array für den Send-Datentransfer.
        /// </summary>
        public virtual byte[] GetSendData()
        {
            // The size is 26 header bytes plus the payload plus the 4-byte closing zero. A 10-byte
            // payload gives a 40-byte frame whose length field reads 14.
            uint uiSize = (uint)(26 + this.m_baData.Length + 4);
            byte[] baSendData = new byte[uiSize];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;

            // The stream wraps the exact-sized array and cannot grow, so every field written below
            // must add up to the size computed above.
            oMemoryStream = new System.IO.MemoryStream(baSendData, 0, baSendData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            // The name is fixed at 8 bytes: shorter names are padded with '_', longer ones are
            // cut, and only the low byte of each char is kept.
            for (int i = 0; i < 8; i += 1)
            {
                if (this.m_strCommandName_Send.Length > i)
                    oBinaryWriter.Write((byte)this.m_strCommandName_Send[i]);
                else
                    oBinaryWriter.Write((byte)'_');
            }

            // Two constant 16-bit fields, 0 then 1, which SetData_FromResponse skips on decode.
            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);
            oBinaryWriter.Write(this.m_usiVersionSend);
            oBinaryWriter.Write(this.m_usiHeaderDataSend);
            oBinaryWriter.Write(this.m_caEmpty);
            // The length field counts the payload plus the 4 closing bytes.
            oBinaryWriter.Write((uint)(this.m_baData.Length + 4));
            oBinaryWriter.Write(this.m_baData);
            oBinaryWriter.Write((uint)0);

            oBinaryWriter.Close();
            oMemoryStream.Close();
            return baSendData;
        }

        /// <summary>
        /// Diese Methode kodiert ein Datenpaket in ein byte-Array für den Request-Datentransfer.
        /// </summary>
        public virtual byte[] GetRequestData()
        {
            // Request frames carry no payload, so the length field is just the 4 closing bytes and
            // the frame is always 30 bytes long.
            uint uiPackageDataLength = 4;
            uint uiSize = (uint)(26 + uiPackageDataLength);
            byte[] baSendData = new byte[uiSize];
            System.IO.MemoryStream oMemoryStream = null;
            System.IO.BinaryWriter oBinaryWriter = null;

            oMemoryStream = new System.IO.MemoryStream(baSendData, 0, baSendData.Length);
            oBinaryWriter = new System.IO.BinaryWriter(oMemoryStream);

            // Same 8-byte padding rule as GetSendData, using the request name.
            for (int i = 0; i < 8; i += 1)
            {
                if (this.m_strCommandName_Request.Length > i)
                    oBinaryWriter.Write((byte)this.m_strCommandName_Request[i]);
                else
                    oBinaryWriter.Write((byte)'_');
            }

            oBinaryWriter.Write((ushort)0);
            oBinaryWriter.Write((ushort)1);

            oBinaryWriter.Write((ushort)this.m_usiVersionSend);

            oBinaryWriter.Write(this.m_usiHeaderDataSend);
            oBinaryWriter.Write(this.m_caEmpty);
            oBinaryWriter.Write(uiPackageDataLength);
            oBinaryWriter.Write((uint)0);

            oBinaryWriter.Close();
            oMemoryStream.Close();
            return baSendData;
        }

        /// <summary>
        /// Diese Methode nimmt empfangene Daten und übernimmt diese ins entsprechende Datenpackage.
        /// </summary>
        /// <param name="baReceivedData">
        /// empfangenes byte-Array
        /// </param>
        /// <returns>
        /// true falls Daten als gültig gesetzt wurden, false falls Daten ungültig oder Null
        /// </returns>
        public virtual bool SetData_FromResponse(byte[] baReceivedData)
        {
            // Returns true for a 2-byte reply of 0,0 or for a frame with a matching name. Input of
            // 0 or 1 bytes is rejected without touching any field.
            if (baReceivedData == null)
                return false;
            if (baReceivedData.Length < 2)
                return false;
            // Exactly two bytes are an error code and are stored as ErrorReply: 0,0 counts as
            // success, anything else as failure.
            if (baReceivedData.Length == 2)
            {
                this.m_caErrorReply = new byte[2];
                baReceivedData.CopyTo(this.m_caErrorReply, 0);
                if ((baReceivedData[0] == 0) && (baReceivedData[1] == 0))
                    return true;
                return false;
            }
            // Any longer input clears the error code first, so a frame reply leaves 0,0 there even
            // when its name does not match.
            this.m_caErrorReply = new byte[2];
            this.m_caErrorReply[0] = 0;
            this.m_caErrorReply[1] = 0;

            // Inputs of 3 to 22 bytes are rejected without parsing.
            if (baReceivedData.Length > 22)
            {
                System.IO.MemoryStream oMemoryReceiveSteam = null;
                System.IO.BinaryReader oBinaryReader = null;

                oMemoryReceiveSteam = new System.IO.MemoryStream(baReceivedData, 0, baReceivedData.Length);
                oBinaryReader = new System.IO.BinaryReader(oMemoryReceiveSteam);
                string strPackageName = string.Empty;

                for (int ii = 0; ii < 8; ii += 1)
                {
                    strPackageName = strPackageName + (char)oBinaryReader.ReadByte();
                }
                // An empty request name adopts the 8 received bytes, which makes the comparison
                // below succeed for any frame.
                if ((this.m_strCommandName_Request == null) || (this.m_strCommandName_Request.Length == 0))
                    this.m_strCommandName_Request = strPackageName;

                // The 8 received name bytes must equal the request name as sent, padded with '_'
                // to 8 characters; a reply for another name leaves version, header, reserved
                // bytes and data untouched and returns false.
                if (strPackageName == (this.m_strCommandName_Request + "________").Substring(0, 8))
                {
                    // Skips the constant 0 and 1 fields that follow the name.
                    oBinaryReader.ReadInt16();
                    oBinaryReader.ReadInt16();
                    this.m_usiVersionReceived = oBinaryReader.ReadUInt16();
                    this.m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();
                    this.m_caEmpty = new byte[6];
                    for (int i = 0; i < 6; i += 1)
                        this.m_caEmpty[i] = oBinaryReader.ReadByte();
                    // The value counts the payload plus the 4 closing bytes, so 14 yields 10 data
                    // bytes. The closing bytes are never read.
                    uint uiPackageLength = oBinaryReader.ReadUInt32();

                    // A length of 4 or less leaves the previous Data in place.
                    if (uiPackageLength > 4)
                    {
                        // ReadBytes takes an int, so larger values abort with
                        // DeviceCommunicationException. If the frame is shorter than announced,
                        // ReadBytes returns only the bytes that are present.
                        if (uiPackageLength < int.MaxValue)
                            this.m_baData = oBinaryReader.ReadBytes((int)uiPackageLength - 4);
                        else
                            throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException(null,"Fehler in bSetData_FromResponse, Paketgröße überschritten",null);
                    }

                    oBinaryReader.Close();
                    oMemoryReceiveSteam.Close();
                    return true;
                }
                oBinaryReader.Close();
                oMemoryReceiveSteam.Close();
            }
            return false;
        }

        public virtual bool SendPackage(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator  itfDevice_Communicator)
        {
            // Preset to 1,0 so each early false return leaves a failure code in ErrorReply.
            this.m_caErrorReply[0] = 1;
            this.m_caErrorReply[1] = 0;

            if (itfDevice_Communicator == null)
                return false;
            byte[] baReceivedDataErrorCode = null;
            // The reply to a send is only a status. SetData_FromResponse is not called, so Data
            // and the received version stay unchanged.
            baReceivedDataErrorCode = itfDevice_Communicator.SendData(this.GetSendData());
            if (baReceivedDataErrorCode== null)
                return false;
            // Anything but exactly 2 bytes returns false and keeps the 1,0 preset.
            if (baReceivedDataErrorCode.Length != 2)
                return false;
            // The communicator's array itself becomes ErrorReply.
            this.m_caErrorReply = baReceivedDataErrorCode;
            if ((baReceivedDataErrorCode[0] == 0) && (baReceivedDataErrorCode[1] == 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public virtual bool SendPackageAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false;
            // The transfer starts only when the communicator is Free; a busy one returns false
            // before any encoding.
            if (itfDevice_Communicator.Status != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_CommunicatorStatus.Free)
                return false;
            try
            {
                // A false from BeginnSendDataAsync is passed through. A thrown exception is
                // wrapped in DeviceCommunicationException, with the original kept as the inner
                // exception.
                if (! itfDevice_Communicator.BeginnSendDataAsync(this, this.GetSendData()))
                    return false;
            }
            catch (System.Exception oException)
            {
                throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException(null,"bSendPackageAsync konnte nicht übertragen", oException);
            }
            return true;
        }

        public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready
        {
            // The Synchronized accessors lock the instance, so subscribers added or removed from
            // several threads do not overwrite one another.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_oSendPackageAsync_Ready_Event = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler)System.Delegate.Combine(m_oSendPackageAsync_Ready_Event, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_oSendPackageAsync_Ready_Event = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler)System.Delegate.Remove(m_oSendPackageAsync_Ready_Event, value); }
        }

        public virtual void SendPackageAsync_Ready_Raise(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs e)
        {
            // A sender that is not an IDevice_Communicator becomes null here, and the worker then
            // skips EndSendDataAsync.
            this.m_oSendPackageAsync_Ready_UsedCommunicator = sender as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator;
            this.m_oSendPackageAsync_Ready_EventArgs = e;
            System.Threading.Thread oThreadSendEvent = null;
            // The event is raised on a new background thread, so this call returns at once and the
            // thread does not keep the process alive.
            oThreadSendEvent = new System.Threading.Thread(new System.Threading.ThreadStart(SendPackageAsync_Ready_Raise_Thread));
            oThreadSendEvent.Name = "SendPackageAsync_Ready_Raise_Thread for " + this.CommandName_Send;
            oThreadSendEvent.IsBackground = true;
            oThreadSendEvent.Start();
        }

        protected virtual void SendPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                bool bIsOk = true;
                try
                {
                    // For a send, the received data is normally the 2-byte status, which passes
                    // only as 0,0. Any failed decode replaces the args with (false, null).
                    bIsOk = this.SetData_FromResponse(this.m_oSendPackageAsync_Ready_EventArgs.ReceivedData);
                    if (bIsOk == false)
                        this.m_oSendPackageAsync_Ready_EventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs(false, null);
                    
                    try
                    {
                        // EndSendDataAsync runs after decoding and before the event. Any exception
                        // it throws is swallowed so the event still fires.
                        if (this.m_oSendPackageAsync_Ready_UsedCommunicator != null)
                            this.m_oSendPackageAsync_Ready_UsedCommunicator.EndSendDataAsync();
                    }
                    catch
                    {
                    }
                }
                catch (System.Threading.ThreadAbortException oException)
                {
                    // ResetAbort cancels the abort so the finally block can still raise the event;
                    // ExceptionState is traced as a string.
                    System.Threading.Thread.ResetAbort();
                    System.Diagnostics.Trace.WriteLine((string)oException.ExceptionState);
                }
                catch (System.Exception oException)
                {
                    // The error is traced, and the event in the finally block carries (false, null).
                    System.Diagnostics.Trace.WriteLine(oException.ToString());
                    this.m_oSendPackageAsync_Ready_EventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs(false, null);
                }
            }
            finally
            {
                // The finally block runs on every path, so subscribers are notified once per
                // worker thread, with either the stored args or (false, null).
                if (m_oSendPackageAsync_Ready_Event != null)
                    m_oSendPackageAsync_Ready_Event(this, this.m_oSendPackageAsync_Ready_EventArgs);
            }
        }



        public virtual bool RequestPackage(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
        {
            // Same 1,0 preset as SendPackage; a null reply keeps it.
            this.m_caErrorReply[0] = 1;
            this.m_caErrorReply[1] = 0;
            if (itfDevice_Communicator == null)
                return false;
            byte[] baReceivedData = null;
            // The reply frame is decoded into version, header data, reserved bytes and Data.
            baReceivedData = itfDevice_Communicator.RequestData(this.GetRequestData());
            if (baReceivedData == null)
                return false;
            // The error code is cleared before decoding. SetData_FromResponse overwrites it for a
            // 2-byte reply, while a 0- or 1-byte reply returns false and leaves 0,0 here.
            this.m_caErrorReply[0] = 0;
            this.m_caErrorReply[1] = 0;
            return this.SetData_FromResponse(baReceivedData);
        }

        public virtual bool RequestPackageAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false;
            // Same Free check and exception wrapping as SendPackageAsync, using the request frame.
            if (itfDevice_Communicator.Status != Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eDevice_CommunicatorStatus.Free)
                return false;
            try
            {
                if (! itfDevice_Communicator.BeginnRequestDataAsync(this, this.GetRequestData()))
                    return false;
            }
            catch (System.Exception oException)
            {
                throw new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException(null,"bRequestPackageAsync konnte nicht übertragen", oException);
            }
            return true;
        }

        public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_oRequestPackageAsync_Ready_Event = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler)System.Delegate.Combine(m_oRequestPackageAsync_Ready_Event, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_oRequestPackageAsync_Ready_Event = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler)System.Delegate.Remove(m_oRequestPackageAsync_Ready_Event, value); }
        }

        /// <summary>
        /// Mirrors SendPackageAsync_Ready_Raise for the request direction; the thread name uses the
        /// request name.
        /// </summary>
        public virtual void RequestPackageAsync_Ready_Raise(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs e)
        {
            this.m_oRequestPackageAsync_Ready_UsedCommunicator = sender as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator;
            this.m_oRequestPackageAsync_Ready_EventArgs = e;
            System.Threading.Thread oThreadSendEvent = null;
            oThreadSendEvent = new System.Threading.Thread(new System.Threading.ThreadStart(RequestPackageAsync_Ready_Raise_Thread));
            oThreadSendEvent.Name = "RequestPackageAsync_Ready_Raise_Thread for " + this.CommandName_Request;
            oThreadSendEvent.IsBackground = true;
            oThreadSendEvent.Start();
        }

        protected virtual void RequestPackageAsync_Ready_Raise_Thread()
        {
            try
            {
                bool bIsOk = true;
                try
                {
                    // A decoded frame fills the fields before subscribers see the event. A
                    // mismatched name or a short reply turns the args into (false, null).
                    bIsOk = this.SetData_FromResponse(this.m_oRequestPackageAsync_Ready_EventArgs.ReceivedData);
                    if (bIsOk == false)
                        this.m_oRequestPackageAsync_Ready_EventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs(false, null);
                    
                    if (this.m_oRequestPackageAsync_Ready_UsedCommunicator != null)
                    {
                        try
                        {
                            this.m_oRequestPackageAsync_Ready_UsedCommunicator.EndRequestDataAsync();
                        }
                        catch
                        {
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException oException)
                {
                    System.Threading.Thread.ResetAbort();
                    System.Diagnostics.Trace.WriteLine((string)oException.ExceptionState);
                }
                catch (System.Exception oException)
                {
                    // As in the send path, errors here are traced and not rethrown, so
                    // subscribers only see (false, null).
                    System.Diagnostics.Trace.WriteLine(oException.ToString());
                    this.m_oRequestPackageAsync_Ready_EventArgs = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs(false, null);
                }
            }
            finally
            {
                // Raised on every path, including after a trapped abort or exception.
                if (m_oRequestPackageAsync_Ready_Event != null)
                    m_oRequestPackageAsync_Ready_Event(this, this.m_oRequestPackageAsync_Ready_EventArgs);
            }
        }

        #endregion

        #region "Properties"
        public virtual string CommandName_Send
        {
            get { return this.m_strCommandName_Send; }
            set { this.m_strCommandName_Send = value; }
        }

        public virtual string CommandName_Request
        {
            get { return this.m_strCommandName_Request; }
            set { this.m_strCommandName_Request = value; }
        }

        public virtual ushort Version_Send
        {
            get { return this.m_usiVersionSend; }
            set { this.m_usiVersionSend = value; }
        }

        /// <summary>
        /// This value and HeaderData_Received are set only by SetData_FromResponse from a matching
        /// frame.
        /// </summary>
        public virtual ushort Version_Received
        {
            get { return this.m_usiVersionReceived; }
        }

        public virtual ushort HeaderData_Send
        {
            get { return this.m_usiHeaderDataSend; }
            set { this.m_usiHeaderDataSend = value; }
        }

        public virtual ushort HeaderData_Received
        {
            get { return this.m_usiHeaderDataReceived; }
        }

        /// <summary>
        /// Stored only through this property; no encoder or decoder here reads it.
        /// </summary>
        public virtual IPEndPoint ReceivedFrom
        {
            get { return this.m_IPEndPoint_ReceivedFrom; }
            set { this.m_IPEndPoint_ReceivedFrom = value; }
        }

        public virtual byte[] ErrorReply
        {
            get { return this.m_caErrorReply; }
            set { this.m_caErrorReply = value; }
        }

        public virtual byte[] Data
        {
            get { return this.m_baData; }
            set { this.m_baData = value; }
        }

        /// <summary>
        /// The getter takes each byte as one char until the first zero byte, so the bytes
        /// 'O','K',0,'X' read as "OK".
        /// </summary>
        public string DataAsString
        {
            get
            {
                string strValue = "";
                bool bTerminate = false;
                for (int i = 0; (i < this.m_baData.Length) && (!bTerminate); i += 1)
                    if (this.m_baData[i] != 0)
                    {
                        strValue = strValue + (char)this.m_baData[i];
                    }
                    else
                    {
                        bTerminate = true;
                    }
                return strValue;
            }
            set
            {
                // ASCII encoding replaces non-ASCII chars with '?' and adds no terminating zero. A
                // null value throws, since ToCharArray is called on it.
                this.m_baData = System.Text.ASCIIEncoding.ASCII.GetBytes(value.ToCharArray());
            }
        }


        public virtual byte[] Empty
        {
            get { return this.m_caEmpty; }
            set { this.m_caEmpty = value; }
        }
        #endregion
    }
}
