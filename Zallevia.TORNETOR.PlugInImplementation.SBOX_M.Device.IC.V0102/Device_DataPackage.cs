using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// DataPackage_V0100
    /// </summary>
    public class Device_DataPackage : ICommunicationPackage
    {       

        /// <summary>
        /// CommandName für das Senden an das Device
        /// </summary>
        protected string m_strCommandName_Send;

        /// <summary>
        /// CommandName für das Anfordern von Daten vom Device
        /// </summary>
        protected string m_strCommandName_Request;

        /// <summary>
        /// Versionsnummer des Paketes an das Device
        /// </summary>
        protected UInt16 m_usiVersionSend;

        /// <summary>
        /// Versionsnummer des empfangenen Paketes
        /// </summary>
        protected UInt16 m_usiVersionReceived;

        /// <summary>
        /// Headerdaten des zu sendenden Paketes
        /// (jedes Paket wird mit den gleichen Headern und Versionen ans Device geschickt, dies ist auch in der Spezifikation so geregelt)
        /// </summary>
        protected UInt16 m_usiHeaderDataSend;

        /// <summary>
        /// Headerdaten des Paketes vom Device
        /// </summary>
        protected UInt16 m_usiHeaderDataReceived;

        /// <summary>
        /// Leerfeld des Paketes
        /// </summary>
        protected Byte[] m_caEmpty = new Byte[6];

        /// <summary>
        /// ErrorReply des Paketes auf ein Request oder ein Send
        /// </summary>
        protected Byte[] m_caErrorReply = new Byte[2];

        /// <summary>
        /// Datenteil des Paketes
        /// </summary>
        protected Byte[] m_baData = new Byte[0]; //leer

        /// <summary>
        /// Set once by Dispose. After that, the data and all stored async state are cleared.
        /// </summary>
        protected bool m_bIsDisposed = false;

        /// <summary>
        /// Ereignis, dass Daten gesendet wurden
        /// </summary>
        public event SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready;

        /// <summary>
        /// Ereignis, dass ein RequestPacket empfangen wurde
        /// </summary>
        public event RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready;


        /// <summary>
        /// Holds the state for one async send completion. A new completion overwrites it before its
        /// worker thread has read it.
        /// </summary>
        protected IDevice_Communicator m_oSendPackageAsync_Ready_UsedCommunicator = null;
        protected SendPackageAsync_Ready_EventArgs m_oSendPackageAsync_Ready_EventArgs = null;


        protected IDevice_Communicator m_oRequestPackageAsync_Ready_UsedCommunicator;
        protected RequestPackageAsync_Ready_EventArgs m_oRequestPackageAsync_Ready_EventArgs;


        public Device_DataPackage(string strPackageName)
        {
            // Upload (request) commands get the prefix "-U" and download (send) commands get "-D"
            // before the package name. Reply parsing compares against the padded request name.
            m_strCommandName_Request = "-U" + strPackageName;
            m_strCommandName_Send = "-D" + strPackageName;
            m_usiVersionSend = 0; //Standardvorbelegung
            m_usiVersionReceived = 0; //Standardvorbelegung
            m_usiHeaderDataSend = 0; //Standardvorbelegung
            m_usiHeaderDataReceived = 0; //Standardvorbelegung
            
            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;
        }

        public Device_DataPackage()
        {
            m_strCommandName_Request = "";
            m_strCommandName_Send = ""; //Standardvorbelegung
            m_usiVersionSend = 0; //Standardvorbelegung
            m_usiVersionReceived = 0; //Standardvorbelegung
            m_usiHeaderDataSend = 0; //Standardvorbelegung
            m_usiHeaderDataReceived = 0; //Standardvorbelegung

            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;
        }

        /// <summary>
        /// The finalizer calls the virtual Dispose, so any override also runs during finalization.
        /// </summary>
        ~Device_DataPackage()
        {
            Dispose();
        }

        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }

        public virtual void Dispose()
        {
            if(m_bIsDisposed)
                return;

            m_bIsDisposed = true;

            m_baData = new Byte[0];
            m_oRequestPackageAsync_Ready_UsedCommunicator = null;
            m_oRequestPackageAsync_Ready_EventArgs = null;
            m_oSendPackageAsync_Ready_UsedCommunicator = null;
            m_oSendPackageAsync_Ready_EventArgs = null;
        }


        
        /// <summary>
        /// SendData wie vom Protokoll vorgesehen erzeugen
        /// </summary>
        /// <returns>SendData</returns>
        protected virtual byte[] GetSendData()
        {
            //Standardgröße installieren: 
            //CommandName  +Reserved 0  +Protokollversion  +Datenformat 
            //für CommandData: EmptyField+ DataLength       +Data (n Byte)       +Prüfsumme ?
            uint uiSendDataLength = (uint)(8 + 2 + 2 + 2 + 2)
                                   + 6 + 4 + (uint)m_baData.Length + 4;

            // The buffer is filled through a fixed-size MemoryStream, so writing more than the
            // computed size would throw.
            Byte[] baSendData = new Byte[uiSendDataLength];

            //MemoryStream aus den Bytes erzeugen
            System.IO.MemoryStream oMemoryStream = null;
            //Binärschreiber über den Stream legen
            System.IO.BinaryWriter oDataWriter = null;

            oMemoryStream = new System.IO.MemoryStream(baSendData, 0 ,baSendData.Length);
            oDataWriter = new System.IO.BinaryWriter(oMemoryStream);



            //SendPacket-Kopf-Bereich ...............................................
            //CommandName 8 Byte
            for (Int16 i = 0; i < 8; i++)
            { //wenn CommandName kürzer ist als 8 -> dann mit '_' auffüllen
                // The command name is cut or padded with '_' to exactly 8 bytes, so "-DAB" becomes
                // "-DAB____". Each char is truncated to one byte.
                if (m_strCommandName_Send.Length > i)
                    oDataWriter.Write((Byte)m_strCommandName_Send[i]);
                else
                    oDataWriter.Write((Byte)'_');
            }            
            oDataWriter.Write((UInt16)0); //Reserved, immer auf 0
            oDataWriter.Write((UInt16)1); //Datenformat, immer auf 1

            oDataWriter.Write((UInt16)m_usiVersionSend); //Version                       
            oDataWriter.Write((UInt16)m_usiHeaderDataSend); //Headerdaten

            oDataWriter.Write((byte[])m_caEmpty); //das bewusst ausgesparte Feld

            //Datenteil-----------------------
            oDataWriter.Write((UInt32)(this.m_baData.Length + 4));
            oDataWriter.Write((byte[])m_baData);
            oDataWriter.Write((UInt32)0); //Prüfsumme ?

            oDataWriter.Close();
            oMemoryStream.Close();

            return baSendData;
        }

        public virtual byte[] GetRequestData()
        {
            //Standardgröße installieren: 
            //CommandName  +Reserved 0  +Protokollversion  +Datenformat 
            //für RequestData: EmptyField+ DataLength+ Prüfsumme ?
            uint uiRequestDataLength = (uint)(8 + 2 + 2 + 2 + 2) + 6 + 4 + 0 + 4;

            Byte[] baRequestData = new Byte[uiRequestDataLength];

            //MemoryStream aus den Bytes erzeugen
            System.IO.MemoryStream oMemoryStream = null;
            //Binärschreiber über den Stream legen
            System.IO.BinaryWriter oDataWriter = null;

            oMemoryStream = new System.IO.MemoryStream(baRequestData, 0, baRequestData.Length);
            oDataWriter = new System.IO.BinaryWriter(oMemoryStream);

            //mit den Daten füllen
            //Common Packet Header

            //RequestPaket-Kopf-Bereich ...............................................
            //CommandName 8 Byte
            for (Int16 i = 0; i < 8; i++)
            { //wenn CommandName kürzer ist als 8 -> dann mit '_' auffüllen
                if (m_strCommandName_Request.Length > i)
                    oDataWriter.Write((Byte)m_strCommandName_Request[i]);
                else
                    oDataWriter.Write((Byte)'_');
            }
            oDataWriter.Write((UInt16)0); //Reserved, immer auf 0            
            oDataWriter.Write((UInt16)1); //Datenformat, immer auf 1

            oDataWriter.Write((UInt16)m_usiVersionSend); //Version            
            oDataWriter.Write((UInt16)m_usiHeaderDataSend); //Headerdaten

            oDataWriter.Write((byte[])m_caEmpty); //das bewusst ausgesparte Feld

            //RequestData-Bereich-----------------------
            oDataWriter.Write((UInt32)4);
            oDataWriter.Write((UInt32)0); //Prüfsumme ?

            oDataWriter.Close();
            oMemoryStream.Close();


            return baRequestData;
        }

        /// <summary>
        /// Applies a device reply. A 2-byte reply is an error code, where 0,0 means success. A
        /// longer reply is parsed only if it exceeds 22 bytes and carries the padded request name.
        /// </summary>
        protected virtual bool SetData_FromResponse(byte[] baReceivedData)
        {
            if (baReceivedData == null)
                return false;

            if (baReceivedData.Length < 2)
                return false; //weniger als 2 Byte können wir gar nicht auswerten



            if (baReceivedData.Length == 2)
            { //ist Errorreply,
                m_caErrorReply = new Byte[2];
                baReceivedData.CopyTo(m_caErrorReply, 0);

                // The stored error reply is replaced before the check, so callers can read the
                // device's code even when false is returned.
                if ((baReceivedData[0] == 0) && (baReceivedData[1] == 0))
                    return true;
                else
                    return false;
            }


            // For any reply other than a 2-byte one, the error reply is reset to 0,0, even if
            // parsing fails later.
            m_caErrorReply = new Byte[2];
            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;
           

           
            
            //alles andere kann nur ab Länge 22 gewesen sein
            if (baReceivedData.Length > 22)
            {

                try
                {
                    //MemoryStream aus Bytes erzeugen
                    MemoryStream oMemoryStream = null;
                    //Binärleser über den Stream legen
                    BinaryReader oDataReader = null;

                    oMemoryStream = new MemoryStream(baReceivedData, 0, baReceivedData.Length);
                    oDataReader = new BinaryReader(oMemoryStream);

                    //ab hier können wir "lesen"

                    //gelesene Daten
                    //- CommandName
                    //- Reserved
                    //- Datenformat
                    //- Protokollversion
                    //- Headerdaten

                    //- DatenLänge
                    //- Daten
                    string strCommandName = string.Empty; //""
                    Int32 i32;


                    //Common Packet Header
                    //8
                    for (i32 = 0; i32 < 8; i32++)
                    {
                        strCommandName += ((char)oDataReader.ReadByte()).ToString(); //lese NichtDatenfelder                    
                    }
                    i32 = oDataReader.ReadInt16(); //reserved
                    i32 = oDataReader.ReadInt16(); //Datenformat


                    // A reply is accepted only when its 8-byte name equals the request name
                    // as sent, that is cut or padded with '_' to exactly 8 characters.
                    if (strCommandName == this.m_strCommandName_Request.PadRight(8, '_').Substring(0, 8))
                    {

                        //RequestData

                        //lies die Versionsnummer und speichere sie, falls wir V2 bekommen
                        this.m_usiVersionReceived = (UInt16)oDataReader.ReadUInt16();
                        this.m_usiHeaderDataReceived = (UInt16)oDataReader.ReadUInt16();

                        //lies das leere Feld und setzte es im Datenstrom weiter
                        this.m_caEmpty = new byte[6];
                        for (i32 = 0; i32 < 6; i32++)
                            this.m_caEmpty[i32] = (byte)oDataReader.ReadByte();

                        //lies die Daten..
                        UInt32 uiDataLength = (UInt32)oDataReader.ReadUInt32(); //Datenlänge
                        // The length includes the 4-byte checksum, so 4 or less means no data and
                        // m_baData stays as it was. The checksum bytes are not read.
                        if (uiDataLength > 4) //ohne CRC geht wohl gar nicht
                        {
                            // ReadBytes takes an int, so lengths from Int32.MaxValue up are
                            // rejected. ReadBytes returns fewer bytes if the reply is short.
                            if (uiDataLength < Int32.MaxValue) //ReadBytes geht nur Int; ist eh weit unter dem Limit
                                this.m_baData = (Byte[])oDataReader.ReadBytes((int)(uiDataLength - 4));
                            else
                                throw new DeviceCommunicationException(null, "Fehler in bSetData_FromResponse, Paketgröße überschritten", null);
                        }

                        //Stream freigeben;
                        oDataReader.Close();
                        oMemoryStream.Close();

                        return true;
                    }



                    //Stream freigeben;
                    oDataReader.Close();
                    oMemoryStream.Close();
                }
                catch (OutOfMemoryException oofm_ex)
                {
                    Trace.WriteLine("Out of Memory Exception occured in SetData_FromResponse: " + oofm_ex.ToString());
                }
            }

            return false;
        }


        public virtual bool SendPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // The error reply is preset to 1,0 so that an early return leaves a non-success code.
            m_caErrorReply[0] = 1;
            m_caErrorReply[1] = 0; //default error

            if (itfDevice_Communicator == null)
                return false; //kann gar nicht.
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false; //wird nix.

            byte[] baSendData = null; //lokale Variable
            //daten senden und Antwort empfangen
            baSendData = itfDevice_Communicator.SendData(GetSendData());

            if (baSendData == null)
                return false; //das wollte er nicht empfangen
            else if (baSendData.Length != 2)
                return false; //geht auch nicht

            //wir haben die Antwort bekommen
            m_caErrorReply = baSendData;

            if ((baSendData[0] == 0) && (baSendData[1] == 0))
                return true; //freu ;)
            else
                return false;
        }

        /// <summary>
        /// sendet asynchron die im Paket enthaltenen Daten an das vorgegebene Device
        /// </summary>
        /// <param name="itfDevice_Communicator">das Device, an das die Daten gehen</param>
        /// <returns>erfolg</returns>
        public virtual bool SendPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            //alle Kommunikation starten..

            if (itfDevice_Communicator == null)
                return false; //kann gar nicht.
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false; //wird nix.


            try
            {
                // The communicator is expected to call SendPackageAsync_Ready_Raise on this
                // package when the transfer completes. A true return here only means the transfer
                // was started.
                if (itfDevice_Communicator.BeginnSendDataAsync(this, GetSendData()) == false)
                    return false; //es konnte nicht gesendet werden

            }
            catch (Exception e)
            {

                throw new DeviceCommunicationException(null, "bSendPackageAsync konnte nicht übertragen", e);
            }


            //event-Handling: warten bis erfolgreich. beendet

            return true; //frei :)            
        }

        public virtual void SendPackageAsync_Ready_Raise(object sender, SendPackageAsync_Ready_EventArgs e)
        {

            m_oSendPackageAsync_Ready_UsedCommunicator = sender as IDevice_Communicator;
            m_oSendPackageAsync_Ready_EventArgs = e;
            
            // The result is handled on a separate background thread, so the communicator's
            // callback returns at once. Background threads do not keep the process alive.
            Thread th = new Thread(new ThreadStart ( this.SendPackageAsync_Ready_Raise_Thread));
            th.Name = "SendPackageAsync_Ready_Raise_Thread for " + this.CommandName_Send;
            th.IsBackground = true;
            th.Start();
        }

        protected virtual void SendPackageAsync_Ready_Raise_Thread()
        {
            SendPackageAsync_Ready_EventArgs e = null;

            try
            { //try...

                #region Try

                e = m_oSendPackageAsync_Ready_EventArgs;



                if (e == null)
                {//keinen Event-Handler etc.. dann den zweiten Parameter auf "", null oder anderen Event-Typ setzen wie referenziert
                    // With no event args, handlers still receive a failure result instead of null.
                    m_oSendPackageAsync_Ready_EventArgs = new SendPackageAsync_Ready_EventArgs(false, null);
                }
                else
                {
                    //neue Daten aus den gelesenen Bytes erzeugen
                    if (this.SetData_FromResponse(m_oSendPackageAsync_Ready_EventArgs.ReceivedData) == false)
                    {//Fehler beim Konvertieren benachrichtigen                        
                        m_oSendPackageAsync_Ready_EventArgs = new SendPackageAsync_Ready_EventArgs(false, null);
                    }

                    //Verbindung trennen
                    if (m_oSendPackageAsync_Ready_UsedCommunicator != null)
                    {
                        try
                        {
                            // The async transfer is ended only after the reply has been parsed
                            // into this package.
                            m_oSendPackageAsync_Ready_UsedCommunicator.EndSendDataAsync();
                        }
                        catch (ThreadAbortException tae)
                        {
                            System.Diagnostics.Trace.WriteLine(tae.ToString());
                            Thread.ResetAbort();
                        }                                               
                    }
                }


                #endregion               
            }
            catch (ThreadAbortException tae)
            {
                Thread.ResetAbort();

                System.Diagnostics.Trace.WriteLine((string)tae.ExceptionState);
            }
            catch (Exception e1)
            {
                System.Diagnostics.Trace.WriteLine(e1.ToString());

                m_oSendPackageAsync_Ready_EventArgs = new SendPackageAsync_Ready_EventArgs(false, null);
            }
            finally
            {
                // The event is raised in finally, so subscribers are notified on every path. It
                // runs on the worker thread, so a Windows Forms handler must marshal back to the
                // UI thread.
                if (SendPackageAsync_Ready != null) //wenn jemand einen Event-Handler zugewiesen hat einen Event auslösen
                    SendPackageAsync_Ready(this, (SendPackageAsync_Ready_EventArgs)m_oSendPackageAsync_Ready_EventArgs);
            }
        }

        /// <summary>
        /// fordert vom angegebenen Device das Paket an
        /// </summary>
        /// <param name="itfDevice_Communicator">das zu fragende Device</param>
        public virtual bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // A null reply keeps the 1,0 default error. After a reply arrives, the code is cleared
            // and SetData_FromResponse sets the real one.
            m_caErrorReply[0] = 1;
            m_caErrorReply[1] = 0; //default error

            if (itfDevice_Communicator == null)
                return false; //kann gar nicht.
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false; //wird nix.

            byte[] baReceiveData = null; //lokale Variable
            //daten aus dem Device holen
            try
            {
                baReceiveData = itfDevice_Communicator.RequestData(GetRequestData());
            }
            catch (System.Exception Ex)
            {
                // Rethrowing with "throw Ex" resets the exception's stack trace to this method.
                throw Ex;
            }

            if (baReceiveData == null)
                return false;

            //nach möglichem Fehler antwort zurücksetzten    
            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;

            try
            {
                return this.SetData_FromResponse(baReceiveData);
            }
            catch (System.Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// requested asynchron das zu sendende Paket vom Device
        /// </summary>
        /// <param name="itfDevice_Communicator">das Device</param>
        /// <returns>erfolgreich?</returns>
        public virtual bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            if (itfDevice_Communicator == null)
                return false; //kann gar nicht.
            if (itfDevice_Communicator.Status != eDevice_CommunicatorStatus.OK_Online)
                return false; //wird nix.

            try
            { //übergabe der Kommunikation

                //starte Operation
                if (itfDevice_Communicator.BeginnRequestDataAsync(this, GetRequestData()) == false)
                    return false;
            }
            catch (Exception n)
            {
                Trace.WriteLine("bRequestPackageAsync konnte nicht übertragen");
                throw new DeviceCommunicationException(null, "bRequestPackageAsync konnte nicht übertragen", n);
            }

            //event-Handling: warten bis es erfolgreich beendet wurde

            return true;
        }


        /// <summary>
        /// wird ausgelöst wenn ein RequestPacket empfangen wurde
        /// </summary>
        /// <param name="sender">der verwendete Communicator</param>
        /// <param name="e">die empfangenen Daten</param>
        public virtual void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {
            m_oRequestPackageAsync_Ready_UsedCommunicator = sender as IDevice_Communicator;
            m_oRequestPackageAsync_Ready_EventArgs = e;
            
            Thread th = new Thread(new ThreadStart(this.RequestPackageAsync_Ready_Raise_Thread));
            th.Name = "RequestPackageAsync_Ready_Raise_Thread for " + this.CommandName_Request;
            th.IsBackground = true;
            th.Start();
        }

        protected virtual void RequestPackageAsync_Ready_Raise_Thread()
        {
            try
            { //try...

                #region Try
                
                // Mirrors the send path: the reply is parsed, the transfer is ended, and the event
                // is always raised in finally.
                if (m_oRequestPackageAsync_Ready_EventArgs == null)
                {//keinen Event-Handler etc.. dann den zweiten Parameter auf "", null oder anderen Event-Typ setzen wie referenziert
                   m_oRequestPackageAsync_Ready_EventArgs = new RequestPackageAsync_Ready_EventArgs(false, null);
                }
                else
                {
                    //neue Daten aus den gelesenen Bytes erzeugen
                    if (this.SetData_FromResponse(m_oRequestPackageAsync_Ready_EventArgs.ReceivedData) == false)
                    {//Fehler beim Konvertieren benachrichtigen                        
                       m_oRequestPackageAsync_Ready_EventArgs = new RequestPackageAsync_Ready_EventArgs(false, null);
                    }

                    //falls Verbindung noch offen ist, dann schliesse sie gleich
                    if (m_oRequestPackageAsync_Ready_UsedCommunicator != null)
                    {
                        try
                        {
                            m_oRequestPackageAsync_Ready_UsedCommunicator.EndRequestDataAsync();
                        }
                        catch
                        {}
                    }
                }
                                               


                #endregion               
            }
            catch (ThreadAbortException ta)
            {
                Thread.ResetAbort();
                System.Diagnostics.Trace.WriteLine((string)ta.ExceptionState);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());

               m_oRequestPackageAsync_Ready_EventArgs = new RequestPackageAsync_Ready_EventArgs(false, null);
            }
            finally
            {
                if (RequestPackageAsync_Ready != null) //wenn jemand einen Event-Handler zugewiesen hat einen Event auslösen
                    RequestPackageAsync_Ready(this, m_oRequestPackageAsync_Ready_EventArgs);
                

            }
        }


        //------------------------------
        //Get und Set-Methoden
        /// <summary>
        /// getter und setter für den Sendbefehl
        /// </summary>
        public virtual string CommandName_Send
        {
            get
            {
                return m_strCommandName_Send;
            }
            set
            {
                m_strCommandName_Send = value;
            }
        }

        /// <summary>
        /// getter und setter für den Requestbefehl
        /// </summary>
        public virtual string CommandName_Request
        {
            get
            {
                return m_strCommandName_Request;
            }
            set
            {
                m_strCommandName_Request = value;
            }
        }

        /// <summary>
        /// getter und setter für die Versionsnummer beim Senden
        /// </summary>
        public virtual UInt16 Version_Send
        {
            get
            {
                return m_usiVersionSend;
            }
            set
            {
                m_usiVersionSend = value;
            }
        }

        /// <summary>
        /// getter für die Versionsnummer beim Empfang
        /// </summary>
        public virtual UInt16 Version_Received
        {
            get
            {
                return m_usiVersionReceived;
            }
        }

        /// <summary>
        /// getter und setter für das Datenfeld des Headers
        /// </summary>
        public virtual UInt16 HeaderData_Send
        {
            get
            {
                return m_usiHeaderDataSend;
            }
            set
            {
                m_usiHeaderDataSend = value;
            }
        }

        /// <summary>
        /// getter für das Datenfeld des Headers
        /// </summary>
        public virtual UInt16 HeaderData_Received
        {
            get
            {
                return m_usiHeaderDataReceived;
            }
        }

        /// <summary>
        /// getter und setter für die Errorrückgabe auf ein senden oder fordern des Paketes
        /// </summary>
        public virtual byte[] ErrorReply
        {
            get
            {
                return m_caErrorReply;
            }
            set
            {
                m_caErrorReply = value;
            }
        }

        /// <summary>
        /// getter und setter für die Daten
        /// </summary>
        public virtual Byte[] Data
        {
            get
            {
                return m_baData;
            }
            set
            {
                m_baData = value;
            }
        }

    }
    
}
