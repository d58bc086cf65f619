using System;
using System.Runtime.CompilerServices;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    /// <summary>
    /// Klasse für die Kommunikation mit der IC-Firmware
    /// </summary>
    public class Device_Communicator : IDevice_Communicator
    {
        #region Private Member
        /// <summary>
        /// Eventhandler für das Ereignis SendDataAsync_Ready
        /// </summary>
        private EventHandler SendDataAsync_ReadyEvent;

        /// <summary>
        /// Eventhandler für das Ereignis RequestDataAsync_Ready
        /// </summary>
        private EventHandler RequestDataAsync_ReadyEvent;
        #endregion


        #region Protected Member
        /// <summary>
        /// Referenz auf die Busschnitstelle
        /// </summary>
        protected Device_Device m_oDevice = null;

        /// <summary>
        /// automatisich gesetzte Boolen-Eigenschaft einzustellen, blebt die Verbindung dauernd offen oder nicht(default = True)
        /// </summary>
        protected bool m_bKeepAlive = true;


        /// <summary>
        /// Zeitpunkt der letzten Kommunikation mit diesem Gerät
        /// </summary>
        protected System.DateTime m_oLastDataTime = System.DateTime.Now;
        #endregion


        #region Construction and Destruction
        /// <summary>
        /// Standartkonstruktor
        /// </summary>
        public Device_Communicator(Device_Device oDevice)
            : base()
        {
            // Busschnitstelle direckt am Instanz der Klasse zugreifbar machen
            if (oDevice == null)
                throw new System.ArgumentNullException("Device oDevice",
                        "Device_Communicator(): Contructor was called with null reference");

            // Construction needs a device; only the protected constructor leaves m_oDevice null
            // for subclasses.
            m_oDevice = oDevice;

        }

        /// <summary>
        /// Standartkonstruktor
        /// </summary>
        protected Device_Communicator()
            : base()
        {
        }


        /// <summary>
        /// Destruktor
        /// </summary>
        ~Device_Communicator()
        {
            // The finalizer calls the virtual Dispose, so overrides run on the finalizer thread
            // and must not rely on other managed objects still existing.
            Dispose();
            m_oDevice = null;
        }


        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void Dispose()
        {
            // im Ableitenden überingen
        }
        #endregion


        #region Public methods
        /// <summary>
        /// Anbindung für Eigenschaft Device (nur Lese)
        /// </summary>
        public IDevice Device
        {
            get
            {
                return m_oDevice;
            }
        }

        /// <summary>
        /// Verbindungsaufbau mit der Sbox
        /// </summary>
        /// <returns>true bei Ok</returns>
        public virtual bool Connect(IDevice_NetworkProperties itfDevice_NetworkProperties, byte[] baDevicePassword)
        {

            // Schaltschrankcom muss von die abgeletetet Klasse funktionieren
            return false;
        }

        /// <summary>
        /// Verbindungsabbau von der Sbox
        /// </summary>
        /// <returns>true bei Ok</returns>
        public virtual bool DisConnect()
        {

            // Schaltschrankcom muss von die abgeletetet Klasse funktionieren
            return false;
        }

        /// <summary>
        /// Start die Eigenthtätige Aktualisierung des Relays
        /// </summary>
        /// <returns>true bei Ok</returns>
        public virtual bool StartMessageReception()
        {
            // Schaltschrankcom muss von die abgeletetet Klasse funktionieren
            return false;
        }

        /// <summary>
        /// automatisich gesetzte Boolen-Eigenschaft einzustellen, blebt die Verbindung dauernd offen oder nicht(default = True)
        /// </summary>
        public virtual bool KeepAlive
        {
            get { return m_bKeepAlive; }
            set { m_bKeepAlive = value; }
        }

        /// <summary>
        /// Senden von Daten auf den Bus
        /// </summary>
        /// <param name="baSendData">ByteArray mit den zu sendenden Daten</param>
        /// <returns>byte[] mit den empfangenen Daten oder null bei nicht OK</returns>
        public virtual byte[] SendData(byte[] baSendData)
        {
            // Sending and requesting share one transport; only the packet built by the caller
            // differs.
            return TransmitData(baSendData);
        }

        /// <summary>
        /// Nachfragen von Daten auf den Bus
        /// </summary>
        /// <param name="baRequestData">ByteArray mit den Anfragedaten</param>
        /// <returns>byte[] mit den empfangenen Daten oder null bei nicht OK</returns>
        public virtual byte[] RequestData(byte[] baRequestData)
        {
            return TransmitData(baRequestData);
        }

        /// <summary>
        /// Senden und empfangen von Daten vom Bus
        /// </summary>
        /// <param name="baTransmitData">ByteArray mit den zu sendendn Daten</param>
        /// <returns>byte[] mit den empfangenen Daten oder null bei nicht OK</returns>
        protected virtual byte[] TransmitData(byte[] baTransmitData)
        {
            // muss in der abgeletetet Klasse funktionieren
            return null;
        }




        /// <summary>
        /// Delegate bei beenden einer SendDataAsync Anforderung 
        /// </summary>
        public event EventHandler SendDataAsync_Ready
        {
            // Synchronized locks on this instance, serializing handler changes with other
            // synchronized members.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SendDataAsync_ReadyEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SendDataAsync_ReadyEvent -= value;
            }
        }

        /// <summary>
        /// Führt Methode SendDataAsync_Ready aus
        /// </summary>
        /// <param name="sender"></param>
        public virtual void SendDataAsync_Ready_Raise(object sender, EventArgs e)
        {
            // Handlers run on the caller's thread; the field is read twice, so a handler removed
            // between check and call may still cause a null call.
            if (SendDataAsync_ReadyEvent != null)
            {
                // Ereignis signalisieren
                SendDataAsync_ReadyEvent(sender, e);
            }

        }


        /// <summary>
        /// Delegate bei beenden einer RequestDataAsync Anforderung 
        /// </summary>
        public event EventHandler RequestDataAsync_Ready
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.RequestDataAsync_ReadyEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.RequestDataAsync_ReadyEvent -= value;
            }
        }

        /// <summary>
        /// Führt Methode RequestDataAsync_Ready aus
        /// </summary>
        /// <param name="Requester"></param>
        public virtual void RequestDataAsync_Ready_Raise(object Requester, EventArgs e)
        {
            if (RequestDataAsync_ReadyEvent != null)
            {
                // Ereignis signalisieren
                RequestDataAsync_ReadyEvent(Requester, e);
            }
        }






        /// <summary>
        /// Startet einen Sendeauftrag und Blockiert access bis Fertig
        /// tritt das Ereignis SendRequestAsync_Ready ein so wird fertigmeldung gegeben
        /// </summary>
        /// <param name="baSendData">byte()-Liste mit den zu sendenden Daten</param>
        /// <returns>true bei OK</returns>
        public virtual bool BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
        {
            // false marks a send; BeginnRequestDataAsync passes true for the same path.
            bool ret = this.BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);            
            return ret;
        }

        /// <summary>
        /// Startet einen Aufrageauftrag und Blockiert access bis Fertig
        /// tritt das Ereignis SendRequestAsync_Ready ein so wird fertigmeldung gegeben
        /// </summary>
        /// <param name="baSendData">Byte array mit den Anfragedaten</param>
        /// <returns>true bei OK</returns>
        public virtual bool BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
        {
            return this.BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
        }

        /// <summary>
        /// Startet einen asynchronen Datenaustausch mit einer Slave-Station
        /// </summary>
        /// <param name="oTransmitData">byte()-Liste mit den zu sendenden Daten</param>
        /// <returns>true bei OK</returns>
        protected virtual bool BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
        {
            // With no transport the asynchronous send fails, so SendPackageAsync and
            // RequestPackageAsync return false.
            return false;
        }

        /// <summary>
        /// Muss nach SendDataAsync_ReadyRaise aufgerufen werden, um ereignishandling der kommunikation zu beenden
        /// </summary>
        /// <returns>true bei ok</returns>
        public virtual bool EndSendDataAsync()
        {
            return EndTransmitDataAsync();
        }

        /// <summary>
        /// Muss nach SRequestDataAsync_ReadyRaise aufgerufen werden, um ereignishandling der kommunikation zu beenden
        /// </summary>
        /// <returns>true bei ok</returns>
        public virtual bool EndRequestDataAsync()
        {
            return EndTransmitDataAsync();
        }
        
        /// <summary>
        /// Muss nach SendDataAsync_ReadyRaise oder SRequestDataAsync_ReadyRaise aufgerufen werden, 
        /// um ereignishandling der kommunikation zu beenden
        /// </summary>
        /// <returns>true bei ok</returns>
        protected virtual bool EndTransmitDataAsync()
        {
            // The package calls this from its worker thread once per reply to release the
            // communicator; it has no effect until a subclass overrides it.
            return false;
        }



        /// <summary>
        /// Retourniert die Anfragedaten, wenn Processdatenstruktur erzeugt wird
        /// </summary>
        /// <param name="baReceivedData">byte array with all Date received on the socket</param>
        /// <returns>true bei OK </returns>
        public virtual bool SendDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return TransmitDataAsync_GetReceivedData(baReceivedData);
        }

        /// <summary>
        /// Retourniert die Anfragedaten, wenn RequestDataAsync_Ready eintrifft
        /// </summary>
        /// <param name="baReceivedData">byte array with all Date received on the socket</param>
        /// <returns>true bei OK </returns>
        public virtual bool RequestDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return TransmitDataAsync_GetReceivedData(baReceivedData);
        }

        /// <summary>
        /// Retourniert die Antwortdaten, wenn TransmitDataAsync_Ready eintrifft
        /// </summary>
        /// <param name="baReceivedData">byte array with all Date received on the socket</param>
        /// <returns>true bei OK </returns>
        protected virtual bool TransmitDataAsync_GetReceivedData(byte[] baReceivedData)
        {
            return false;
        }










        #endregion


        #region Properties


        /// <summary>
        /// Anbindung für Eigenschaft Status (nur Lese)
        /// </summary>
        public virtual eDevice_CommunicatorStatus Status
        {
            get
            {
                // Always OK_Online here, so the package status checks only take effect in subclasses
                // that override this.
                return eDevice_CommunicatorStatus.OK_Online;
            }
        }

        /// <summary>
        /// Zeitpunkt der letzten Kommunikation mit diesem Gerät
        /// </summary>
        public virtual System.DateTime LastCommunicationTime
        {
            get
            {
                // DateTime is a value type, so callers receive a copy.
                System.DateTime ret = m_oLastDataTime;
                return ret;
            }
            set
            {
                m_oLastDataTime = value;
            }
        }



        #endregion

    }
}
