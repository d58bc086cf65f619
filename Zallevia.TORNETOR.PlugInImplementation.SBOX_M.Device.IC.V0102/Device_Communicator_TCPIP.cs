/*
 * Sends binary payloads to a device as HTTP POST requests over one persistent TCP data connection
 * and reads each reply body, sized by its Content-Length header. Connect opens the socket and
 * sends a first SYNCRO command package; SendData and RequestData both run synchronously through
 * TransmitData, the Beginn...Async methods hand a payload to a transmit thread class, and
 * StartMessageReception starts a separate thread on the message port. A mutex serializes use of
 * the shared NetworkStream: DataSocket_Lock takes it, DataSocket_Unlock releases it, and
 * DataSocket_DisConnect replaces it. A timer-driven watchdog sends a STATUS request after a quiet
 * period and raises a communication error on the device when that request fails. TimeOut, in
 * milliseconds, scales every wait: socket timeouts, the connect abort timer and the mutex waits.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102 {

    using System;
    using System.Net.Sockets;
    using System.Threading;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

    /// <summary>
    /// Device_Communicator_TCPIP
    /// </summary>
    public class Device_Communicator_TCPIP : Device_Communicator {

        #region public methods and properties
        /// <summary>
        /// Device_Communicator_TCPIP(									<BR>
        ///		Device_Device oDevice									<BR>
        ///	)
        /// </summary>
        /// <param name="oDevice"></param>
        public Device_Communicator_TCPIP(Device_Device oDevice) : base() {
            // A null device is rejected here because the exceptions, the message thread and the
            // watchdog all report against m_oDevice.
            if (oDevice == null) 
                throw new ArgumentNullException("Device oDevice", "Device_Communicator_TCPIP(): Contructor was called with null reference");

            // The device reference is kept until Dispose clears it. The watchdog checks it for
            // null before raising errors, because a late timer tick can still arrive after it is
            // cleared.
            m_oDevice = oDevice;
        }

        /// <summary>
        /// ~Device_Communicator_TCPIP()
        /// Destructor
        /// </summary>
        ~Device_Communicator_TCPIP() {

            // The finalizer calls the same Dispose, and the disposed flag checked at its top turns
            // the second call into a no-op after an explicit Dispose.
            Dispose();    
        }

        /// <summary>
        /// Dispose()
        /// </summary>
        public override void Dispose () {
            if (m_bIsDisposed) return;
            // The flag is set before any cleanup step, so a second call returns at once even if a
            // later step throws part way through.
            m_bIsDisposed = true;

            // The watchdog is stopped first, so its timer cannot send a STATUS request on a socket
            // that is being torn down.
            StopCommunicationWatchDog();
            // DataSocket_DisConnect closes the stream and socket and also installs a fresh mutex,
            // so the mutex closed further down is that new instance.
            DataSocket_DisConnect();

            // The reception and transmit thread objects are disposed only after the socket is
            // closed and their references dropped. A later DisConnect or Begin call therefore sees
            // null and skips them.
            if (m_oMessageReception_ThreadClass != null) {
                m_oMessageReception_ThreadClass.Dispose();
                m_oMessageReception_ThreadClass = null;
            }
            
            if (m_oTransmitDataThreadClass != null) {
                m_oTransmitDataThreadClass.Dispose();
                m_oTransmitDataThreadClass = null;
            }

            if (m_oMutexDataSocket != null) {
                // Close Mutex
                try {
                    // Errors from closing the mutex are only traced, so Dispose still clears the
                    // device and reaches base.Dispose.
                    m_oMutexDataSocket.Close();
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine("Device_Communicator_TCPIP Dispose(): Exception when cleaning up Mutex: " + ex.ToString());
                }
                m_oMutexDataSocket = null;
            }

            m_oDevice = null;
            
            base.Dispose();
        }
        
        /// <summary>
        /// TimeOut		<BR>
        /// [get / set]
        /// </summary>
        public int TimeOut {
            // The value is in milliseconds and is 0 until Connect or a caller sets it. With 0,
            // every mutex wait below becomes a zero-length try.
            get { return m_iTimeOut; }
            set {
                // The field is always stored. The live socket is updated only when one exists, so
                // before a connect this only affects the multiples DataSocket_Connect derives from
                // it.
                m_iTimeOut = value;

                // Set timeouts on socket
                if (m_oTCPDataSocket != null) {
                    try {
                        // The setter applies 1×TimeOut to the socket, while DataSocket_Connect
                        // gives a new socket 2×TimeOut. Connect sets TimeOut before the socket
                        // exists, so a new socket starts at 2×. After DisConnect restores the
                        // value, only the field changes.
                        m_oTCPDataSocket.ReceiveTimeout = m_iTimeOut;
                        m_oTCPDataSocket.SendTimeout = m_iTimeOut;
                    }
                    catch {
                        // A failure here, for example on a closed client, is traced only; the
                        // stored field keeps the new value.
                        System.Diagnostics.Trace.WriteLine("Could not set the m_oTCPDataSocket Timeouts");
                    }
                }
            }
        }
        
        /// <summary>
        /// Connect(															<BR>
        ///		Interfaces.IDevice_NetworkProperties itfDevice_NetworkProperties,		<BR>
        ///		byte[] baDevicePassword											<BR>
        /// )
        /// </summary>
        /// <param name="itfDevice_NetworkProperties"></param>
        /// <param name="baDevicePassword"></param>
        /// <returns></returns>
        public override bool Connect (
            Interfaces.IDevice_NetworkProperties itfDevice_NetworkProperties,
            byte[] baDevicePassword
            ) {

            // All endpoint settings come from the properties interface, and each Connect call
            // overwrites them. A null argument fails with a NullReferenceException on this line.
            m_strDeviceNetwork_Address = itfDevice_NetworkProperties.DeviceNetwork_Address;
            m_iDeviceNetwork_DataPort = itfDevice_NetworkProperties.DeviceNetwork_DataPort;
            m_iDeviceNetwork_MessagePort = itfDevice_NetworkProperties.DeviceNetwork_MessagePort;
            m_bUseProxy = itfDevice_NetworkProperties.UseProxy;
            // This goes through the property setter. Example: TimeOut 1000 gives a 3000 ms connect
            // abort timer and 2000 ms socket send and receive timeouts in DataSocket_Connect.
            TimeOut = itfDevice_NetworkProperties.TimeOut;

            System.Diagnostics.Trace.Write("Connect(): Erstelle Verbindung zu SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
            
            // Zuerst mit dem Hauptsocket verbinden, auf die ersten Daten warten
            if (!DataSocket_Connect()) {
                // Fehler beim verbinden
                throw new DeviceCommunicationException(m_oDevice, "Cound not connect Data Socket", null);
            }

            // Erstes Telegramm senden = CSYNCRO
            Device_CommandPackage oSenderPackage = new Device_CommandPackage("SYNCRO");
            // SYNCRO is the first command sent after the socket opens. A false send result closes
            // the socket and returns false. An exception also closes the socket but is rethrown
            // wrapped, so callers must handle both failure forms.
            try {
                System.Diagnostics.Trace.WriteLine("Connect(): Sende erstes CSYNCRO zu SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString());
                // Paket senden (Daten im Package dürfen/müssen vorher noch mit packFields(..) gepackt werden)
                bool bSendOk = oSenderPackage.SendPackage(this);
                // Empfangspackage wieder dispose'n
                oSenderPackage.Dispose();
                oSenderPackage = null;

                if (!bSendOk) {
                    // Fehler beim senden
                    System.Diagnostics.Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist fehlgeschlagen bei:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
                    DataSocket_DisConnect();
                    return false;
                }
            } 
            catch (Exception oException) {
                System.Diagnostics.Trace.Write("Connect(): Erstes CSYNCRO zu SBO..-M ist mit Exception fehlgeschlagen bei:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
                oSenderPackage.Dispose();
                oSenderPackage = null;
                DataSocket_DisConnect();
                // Fehler beim senden
                throw new DeviceCommunicationException(m_oDevice, "Cound not connect to Device", oException);
            }
            // True means the socket is open and SYNCRO went out. Message reception and the
            // watchdog are not started here; callers start them separately.
            return true;
        }
        
        /// <summary>
        /// DisConnect()
        /// </summary>
        /// <returns></returns>
        public override bool DisConnect() {
            // The watchdog is stopped first, and its stop flag also silences a tick already
            // queued, so a deliberate disconnect never raises a communication error.
            StopCommunicationWatchDog();
            
            System.Diagnostics.Trace.Write("DisConnect(): Verbindung wird jetzt getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");

            // Timeout rausnehmen
            int iLastTimeOut = TimeOut;
            // Dropping TimeOut to 1 shortens the open socket's timeouts to 1 ms. It also cuts the
            // mutex wait in DataSocket_DisConnect to 5 × 1 = 5 ms, instead of for example 5000 ms
            // at TimeOut 1000, so a stream held by another thread is closed almost at once.
            TimeOut = 1;
            
            // Every teardown step runs even if an earlier one failed. Failures only clear this
            // flag, and one exception is thrown at the end, after the timeout has been restored.
            bool bSuccess = true;

            // After this call the socket field is null, so restoring the timeout further down only
            // updates the field for the next connect.
            if (!DataSocket_DisConnect()) bSuccess = false;

            try {
                if (m_oMessageReception_ThreadClass != null) {
                    // If StopMessageReception throws, the reference below is not cleared, and
                    // Dispose later disposes that object.
                    m_oMessageReception_ThreadClass.StopMessageReception();
                    m_oMessageReception_ThreadClass = null;
                }
            }
            catch {
                bSuccess = false;
            }

            try {
                if (m_oTransmitDataThreadClass != null) {
                    m_oTransmitDataThreadClass.StopTransmitDataThread();
                    m_oTransmitDataThreadClass = null;
                }
            }
            catch {
                bSuccess = false;
            }

            // Timeout wieder auf gültigen Wert setzen
            TimeOut = iLastTimeOut;
            
            if (!bSuccess) {
                System.Diagnostics.Trace.Write("DisConnect(): Exception bei Verbindungstrennung von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");
                throw new DeviceCommunicationException(m_oDevice, "Cound not disconnect Connection", null);
            }

            System.Diagnostics.Trace.Write("DisConnect(): Verbindung erfolgreich getrennt von SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");

            // The method either returns true or throws; it never returns false.
            return true;
        }
        
        /// <summary>
        /// StartMessageReception()
        /// </summary>
        /// <returns></returns>
        public override bool StartMessageReception() {
            				
            // A connected data socket is required even though the reception thread connects on its
            // own message port.
            if (m_bIsConnected == false) return false;

			try {
				// Any earlier reception thread is stopped and replaced, so repeated calls leave
				// exactly one thread object.
				if (m_oMessageReception_ThreadClass != null) {
					m_oMessageReception_ThreadClass.StopMessageReception();
                    m_oMessageReception_ThreadClass = null;
				}

				// Message Thread erstellen
				m_oMessageReception_ThreadClass = new Device_Communicator_TCPIP_MsgReceptionThreadClass(
					m_oDevice,
					m_strDeviceNetwork_Address,
					m_iDeviceNetwork_MessagePort
				);

				// Message Thread starten
				if( !m_oMessageReception_ThreadClass.StartMessageReception() ) return false;
			}
			catch( Exception oException ) {
				throw new DeviceCommunicationException(m_oDevice, "Cound not start Message Reception", oException);
			}

			// Läuft nun in seinem eigenen Thread, ist aber nach spätestens 25 Sekunden gestartet
			int iLoopCounter = 500;
			// The loop polls every 50 ms for at most 500 rounds, which is 25 s. It ends early once
			// the thread reports either active or error.
			while(iLoopCounter > 0) {
				if( !m_oMessageReception_ThreadClass.IsMessageReceptionActive && !m_oMessageReception_ThreadClass.IsMessageReceptionError ) {
					Thread.Sleep(50);
					--iLoopCounter;
				} else break;
			}

			// Only the active state after the wait is returned. An error or a start slower than 25
			// s gives false, but the thread object stays assigned.
			return m_oMessageReception_ThreadClass.IsMessageReceptionActive;
        }
        
        #endregion
        
        #region DataSocket, DataStream
        /// <summary>
        /// IsDataSocket_Locked()
        /// </summary>
        /// <returns></returns>
        public bool IsDataSocket_Locked() {
            // This is a probe: the mutex is tried with zero wait and released at once if acquired,
            // so the call never keeps the lock. A Mutex is reentrant for its owner, so a thread
            // that already holds it gets false here.
            bool bIsLocked = true;
            if ( m_oMutexDataSocket.WaitOne(0, false)) {
                bIsLocked = false;
                m_oMutexDataSocket.ReleaseMutex();
            }

            return bIsLocked;
        }
        
        /// <summary>
        /// DataSocket_Connect()
        /// </summary>
        /// <returns></returns>
        protected bool DataSocket_Connect() {
            // An existing socket and stream are reused and only missing pieces are created.
            // Calling this while connected just refreshes LastCommunicationTime and returns true.
            try {
                // TCP Data Connection, falls notwendig oder noch nicht existent
                if (m_oTCPDataSocket == null) {
                    System.Threading.TimerCallback oTimerCallback = new System.Threading.TimerCallback(DataSocketConnectTimer);
                    // This is a one-shot timer, since period 0 means it does not repeat. It fires
                    // after 3×TimeOut and closes the socket if the blocking Connect has not
                    // finished by then, which bounds the connect attempt.
                    System.Threading.Timer oTimer = new System.Threading.Timer(oTimerCallback, null, 3 * TimeOut, 0);

                    System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Erstelle neue Verbindung");

                    // A leftover stream from an earlier socket is closed first, so the GetStream
                    // step below always runs for the new socket.
                    if (m_oDataStream != null) {
                        System.Diagnostics.Trace.WriteLine("### DataSocket_Connect: Lösche alten Stream");
                        try {
                            m_oDataStream.Flush();
                            m_oDataStream.Close();
                        }
                        catch (Exception exOpenNewSocketStream) {
                            System.Diagnostics.Trace.WriteLine("Closing stream to creat a new socket, but exception: " + exOpenNewSocketStream.ToString());
                        }
                        m_oDataStream = null;
                    }

                    try {
                        m_oTCPDataSocket = new TcpClient();
                        // A new socket gets twice TimeOut for reads and writes, which is double
                        // what the TimeOut setter applies later.
                        m_oTCPDataSocket.ReceiveTimeout = 2 * TimeOut;
                        m_oTCPDataSocket.SendTimeout = 2 * TimeOut;

                        System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Connect Socket auf: " + m_strDeviceNetwork_Address + "   bei: " + System.DateTime.Now.ToString());

                        System.Net.IPAddress oIPAddress = null;
                        try {
                            // The address is tried as a literal IP first. If parsing fails, the
                            // string goes to Connect(host, port), which resolves it as a host
                            // name.
                            oIPAddress = System.Net.IPAddress.Parse(m_strDeviceNetwork_Address);
                        }
                        catch {
                            System.Diagnostics.Trace.WriteLine("Not a valid IP address !");
                            oIPAddress = null;
                        }

                        if (oIPAddress != null) {
                            m_oTCPDataSocket.Connect(oIPAddress, m_iDeviceNetwork_DataPort);
                        }
                        else {
                            m_oTCPDataSocket.Connect(m_strDeviceNetwork_Address, m_iDeviceNetwork_DataPort);
                        }

                        // The flag is set as soon as Connect returns, so a late abort timer tick
                        // finds it true and leaves the socket open.
                        m_bIsConnected = true;
                    }
                    catch (Exception exOpenNewSocket) {
                        System.Diagnostics.Trace.WriteLine("Exception when created a new socket:    bei: " + System.DateTime.Now.ToString() + "\r\n" + exOpenNewSocket.ToString());
                        m_bIsConnected = false;
                        // On failure the socket field is cleared, so the stream step is skipped
                        // and control falls through to the failure path at the end of the method.
                        m_oTCPDataSocket = null;
                        System.GC.Collect();
                    }

                    // Disposing the timer after the attempt stops it from later closing a socket
                    // that connected in time.
                    oTimer.Dispose(); oTimer = null;
                }
    
                // TCP Networkstream holen
                if (m_oDataStream == null) {
                    if (m_oTCPDataSocket != null) {
                        System.Diagnostics.Trace.Write("DataSocket_Connect: Erstelle neuen Stream auf neuem erstellen Socket\r\n");
                        try {
                            m_oDataStream = m_oTCPDataSocket.GetStream();
                        } catch( Exception ex) {
                            System.Diagnostics.Trace.WriteLine("Exception when created a new stream for the socket: " + ex.ToString());
                            m_oDataStream = null;
                            // If GetStream fails, the socket is closed and both fields are
                            // cleared, so the next call starts over with a new socket.
                            m_oTCPDataSocket.Close();
                            m_oTCPDataSocket = null;
                            System.GC.Collect();
                        }
                    }
                }
                
                // Success requires a stream that is both readable and writable. It also resets
                // LastCommunicationTime, so the watchdog measures its first quiet period from the
                // connect.
                if (m_oDataStream != null) {
                    if (m_oDataStream.CanRead && m_oDataStream.CanWrite) {
                        LastCommunicationTime = System.DateTime.Now;
                        m_bIsConnected = true;
                        return true;
                    }
                }
            }
            catch (Exception exCreateSocketCatch) {
                System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Exception " + exCreateSocketCatch.ToString());
            }

            // Every route that did not return true ends here: the stream, socket and connected
            // flag are reset and false is returned.
            System.Diagnostics.Trace.WriteLine("DataSocket_Connect: Neues Socket erstellen ist fehlgeschlagen");
            m_oDataStream = null;
            m_oTCPDataSocket = null;
            m_bIsConnected = false;
            System.GC.Collect();
            return false;
        }

        /// <summary>
        /// The timer callback runs on a thread-pool thread. It acts only while the connect has not
        /// yet set m_bIsConnected.
        /// </summary>
        private void DataSocketConnectTimer(object oObject) {
            try {
                if (m_bIsConnected == false) {
                    if (m_oTCPDataSocket != null) {

                        m_oTCPDataSocket.NoDelay = true;
                        // Linger is disabled before Close, so closing the half-open socket does
                        // not wait for unsent data.
                        m_oTCPDataSocket.LingerState = new System.Net.Sockets.LingerOption(false, 0);

                        System.Diagnostics.Trace.WriteLine("DataSocketConnectTimer: DataSocketConnectTimer: Close() bei: " + System.DateTime.Now.ToString());
                        m_oTCPDataSocket.Close();
                        m_oTCPDataSocket = null;
                        m_bIsConnected = false;
                        System.GC.Collect();
                    }
                }
            }
            catch( Exception exTimerHandler ) {
                System.Diagnostics.Trace.WriteLine(exTimerHandler.ToString());
            }
        }
        
        /// <summary>
        /// DataSocket_DisConnect()
        /// </summary>
        /// <returns></returns>
        protected bool DataSocket_DisConnect() {
            // The flag is cleared first, so TransmitData, DataSocket_Lock and the async begin
            // refuse new work while the connection closes.
            m_bIsConnected = false;
            bool bReturnValue = true;
            if (m_oDataStream != null) {
                // This waits up to 5×TimeOut for the current stream user: 5000 ms at TimeOut 1000,
                // or 5 ms when called from DisConnect. A mutex acquired here is not released; it
                // is closed and replaced below.
                if (m_oMutexDataSocket.WaitOne(5 * TimeOut, false)) {
                    // The stream is checked again because another thread may have cleared it
                    // during the wait.
                    if (m_oDataStream != null) {
                        try {
                            m_oDataStream.Flush();
                            m_oDataStream.Close();
                        }
                        catch (Exception exOpenNewSocketStream) {
                            System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Closing stream to disconnect the socket, but exception: " + exOpenNewSocketStream.ToString());
                            bReturnValue = false;
                        }
                        m_oDataStream = null;
                    }
                }
                else {
                    // On a wait timeout the stream is closed without the lock. A thread still
                    // reading or writing then gets an exception, which TransmitData wraps as a
                    // DeviceCommunicationException.
                    System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Stream wurde benutzt (timeout) , trotzdem Stream nun schliessen - irgendow kann nun eine Exception entstehen !");
                    try {
                        m_oDataStream.Flush();
                        m_oDataStream.Close();
                    }
                    catch (Exception exOpenNewSocketStream) {
                        System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Closing stream WITHOUT mutex lock to disconnect the socket, but exception: " + exOpenNewSocketStream.ToString());
                        bReturnValue = false;
                    }
                    m_oDataStream = null;
                }
            }

            // The socket is closed whatever happened to the stream; failures only set the false
            // return value.
            if (m_oTCPDataSocket != null) {
                System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Schliesse Socket");
                try {
                    m_oTCPDataSocket.Close();
                }
                catch {
                    bReturnValue = false;
                }
                m_oTCPDataSocket = null;
            }

            // Close Mutex
			try {
				m_oMutexDataSocket.Close();
			}
			catch( Exception exMutex ) {
				System.Diagnostics.Trace.WriteLine("DataSocket_DisConnect: Exception when cleaning up Mutex: " + exMutex.ToString());
			}

			// A fresh, unowned mutex replaces the old one on each disconnect. A thread that held
			// the old mutex and later calls DataSocket_Unlock does not own the new one; the
			// exception this causes is traced and swallowed in DataSocket_Unlock.
			m_oMutexDataSocket = new Mutex();

            System.GC.Collect();
            return bReturnValue;
        }

        /// <summary>
        /// DataSocket_Lock()
        /// </summary>
        /// <returns></returns>
        public NetworkStream DataSocket_Lock() {

            // The method returns null rather than throwing when not connected; callers treat null
            // as meaning there is no stream to use.
            if (m_bIsConnected == false) return null;
            
            NetworkStream oReturnValue = null;

            try {
                // Waits up to 20 times the timeout. Example: TimeOut 1000 gives a 20 s wait for
                // other users of the stream. When a stream is returned the mutex stays owned until
                // DataSocket_Unlock; otherwise it is released here.
                if ( m_oMutexDataSocket.WaitOne(20 * TimeOut, false)) {
                    if (m_oDataStream != null) {
                        if (m_oDataStream.CanRead && m_oDataStream.CanWrite) {
                            oReturnValue = m_oDataStream;
                        }
                    }
                    if (oReturnValue == null) m_oMutexDataSocket.ReleaseMutex();
                }
                else {
                    System.Diagnostics.Trace.WriteLine("DataSocket_Lock: Stream wurde nicht erstellt, da ein anderer Thread die Mutex länger als den Timeout gelockt hat");
                }
            }
            catch( Exception oException ) {
                // On an exception this attempts a release. If the mutex is not owned,
                // DataSocket_Unlock swallows the resulting error before the wrapped exception is
                // thrown.
                DataSocket_Unlock();
                System.Diagnostics.Trace.WriteLine("DataSocket_Lock(): Cound not get Stream: " + oException.ToString());
                throw new DeviceCommunicationException(m_oDevice, "Cound not get Stream", oException);
            }
            return oReturnValue;
        }
        /// <summary>
        /// DataSocket_Unlock()
        /// </summary>
        public void DataSocket_Unlock() {
            try {
                // ReleaseMutex throws when the calling thread does not own the mutex. The error is
                // only traced, so an unbalanced unlock does not reach the caller.
                m_oMutexDataSocket.ReleaseMutex();
            }
            catch( Exception oException ) {
                System.Diagnostics.Trace.WriteLine("DataSocket_Unlock: " + oException.Message);
            }
        }

        #endregion
        
        #region Communication WatchDog
        /// <summary>
        /// StartCommunicationWatchDog()
        /// </summary>
        public void StartCommunicationWatchDog() {
            // The stop flag is cleared before the timer is created. Calling this again while the
            // timer exists only clears the flag.
            m_bDoStopCommunicationWatchDog = false;

            if (m_oCommunicationWatchDogTimer == null) {
                System.Threading.TimerCallback oTimerCallback = new System.Threading.TimerCallback(CommunicationWatchDog);
                // The timer first fires after the 4 s watchdog period and then repeats every 4 s.
                m_oCommunicationWatchDogTimer = new System.Threading.Timer(oTimerCallback, null, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds, (int)m_oCommunicationWatchDogTimeOut.TotalMilliseconds);
            }
        }

        /// <summary>
        /// StopCommunicationWatchDog()
        /// </summary>
        public void StopCommunicationWatchDog() {
            try {
                // The flag is set first, so a callback that is already running or queued returns
                // early or skips raising an error.
                m_bDoStopCommunicationWatchDog = true;
                if (m_oCommunicationWatchDogTimer != null) {
                    // The timer is rescheduled to fire immediately and every 5 ms before it is
                    // disposed. Those ticks return at the stop-flag check.
                    m_oCommunicationWatchDogTimer.Change(0, 5);
                    m_oCommunicationWatchDogTimer.Dispose();
                    m_oCommunicationWatchDogTimer = null;
                }
            }
            catch( Exception oException) {
                System.Diagnostics.Trace.WriteLine("StopCommunicationWatchDog" + oException.Message);
                m_oCommunicationWatchDogTimer = null;
            }
        }

        /// <summary>
        /// CommunicationWatchDog()
        /// </summary>
        /// <param name="oObject"></param>
        private void CommunicationWatchDog(object oObject) {

            if (m_bDoStopCommunicationWatchDog) {
                System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog was activated, but StopCommunicationWatchDog == true: " + System.DateTime.Now.ToString());
                return;
            }

            // The lock only guards this test-and-set. If a STATUS request takes longer than the 4
            // s period, the next tick is skipped rather than stacked.
            lock (this) {
                if (m_bCommunicationWatchDog_InProgress) {
                    System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog was activated, but previous is still in progress at: " + System.DateTime.Now.ToString());
                    return;
                }
                m_bCommunicationWatchDog_InProgress = true;
            }

            try {
                System.Threading.Thread.Sleep(100);

                TimeSpan oTimeDiffToLastCommunication = (System.DateTime.Now - LastCommunicationTime);
                // The threshold is the period minus half a second: 4 s − 0.5 s = 3.5 s. Example:
                // last traffic 2 s before a tick gives 2 s < 3.5 s, so no ping is sent.
                // TransmitData updates LastCommunicationTime, so ongoing traffic suppresses pings.
                if (oTimeDiffToLastCommunication >= (m_oCommunicationWatchDogTimeOut - new TimeSpan(TimeSpan.TicksPerSecond / 2))) {
                    bool bWatchDogPackageOK = false;
                    try {
                        // A held stream mutex counts as ongoing communication, so the check is
                        // treated as passed without sending a ping.
                        if (IsDataSocket_Locked()) {
                            bWatchDogPackageOK = true;
                            System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog was activated, but IsDataSocket_Locked at: " + System.DateTime.Now.ToString());
                        }
                        else {
                            // Sending Package
                            System.Diagnostics.Trace.WriteLine("--> CommunicationWatchDog was activated, sending Ping at: " + System.DateTime.Now.ToString() + " Timediff to last: " + oTimeDiffToLastCommunication.ToString());
                            Device_DataPackage oPackage = new Device_DataPackage("STATUS");

                            // The STATUS request goes through this communicator; its boolean
                            // result decides whether an error is raised below.
                            bWatchDogPackageOK = oPackage.RequestPackage(this);

                            oPackage.Dispose();

                            if (!bWatchDogPackageOK) {
                                System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog Ping failed at: " + System.DateTime.Now.ToString());
                            }
                        }

                    }
                    catch( Exception exRequestCatch ) {
                        bWatchDogPackageOK = false;
                        System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog Ping failed with Exception at: " + System.DateTime.Now.ToString() + "\r\nException raised:\r\n" + exRequestCatch.Message);
                    }

                    // An error is raised only if no stop was requested in the meantime and the
                    // device reports itself online. A disconnect that happens during a ping
                    // therefore produces no error event.
                    if (!bWatchDogPackageOK) {
                        if (!m_bDoStopCommunicationWatchDog) {
                            System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog Device not OK, raising CommunicationError at: " + System.DateTime.Now.ToString());
                            if (m_oDevice != null) {
                                if (m_oDevice.DeviceOnline) m_oDevice.DeviceCommunicationError_Raise("DataConnection");
                            }
                        }
                    }
                }
                else {
                    System.Diagnostics.Trace.WriteLine("###> CommunicationWatchDog was activated, but oTimeDiffToLastCommunication is: " + oTimeDiffToLastCommunication.ToString());
                }
            }
            finally {
                // The flag is cleared even when something outside the inner try throws, so later
                // ticks are not blocked for good.
                m_bCommunicationWatchDog_InProgress = false;
            }
            
        }
        
        #endregion

        #region SendData, RequestData(Synchro)
        /// <summary>
        /// SendData(									<BR>
        ///		byte[] baSendData						<BR>
        /// )
        /// </summary>
        /// <param name="baSendData"></param>
        /// <returns></returns>
        public override byte[] SendData(byte[] baSendData) {
        // Für TCPIP gibts hier keinen unterschied zwischen Send oder RequestData
            return TransmitData(baSendData);
        }

        /// <summary>
        /// RequestData(						<BR>
        /// 	byte[] baRequestData
        /// )
        /// </summary>
        /// <param name="baRequestData"></param>
        /// <returns></returns>
        public override byte[] RequestData(byte[] baRequestData) {
            // RequestData behaves exactly like SendData: both return the reply body from
            // TransmitData.
            return TransmitData(baRequestData);
        }

        /// <summary>
        /// TransmitData(							<BR>
        ///		byte[] baTransmitData				<BR>
        /// )
        /// </summary>
        /// <param name="baTransmitData"></param>
        /// <returns></returns>
        protected override byte[] TransmitData(byte[] baTransmitData) {
            // Null is returned when not connected, for null or empty input, when no stream is
            // available, and for any reply not matched by the header parser. Read and write
            // failures are thrown as DeviceCommunicationException instead.
            byte[] oReceiveData = null;

            if (m_bIsConnected == false) return oReceiveData;
            if (baTransmitData == null) return oReceiveData;
            
            int iTransmitDataLength = baTransmitData.GetLength(0);
            
            if (iTransmitDataLength <= 0) return oReceiveData;
            
            // Starte Kommunikation
            NetworkStream oNetWorkStream = null;
            try {
                // Stream holen
                oNetWorkStream = DataSocket_Lock();
                if (oNetWorkStream == null) return oReceiveData;

                // Http Header zusammenstellen
                string strHttpHeader = "";
                // The request is written as raw HTTP/1.1 text, with Content-Length set to the
                // payload size. Example: 40000 bytes gives "Content-Length: 40000".
                strHttpHeader += "POST /TORNETOR_MA HTTP/1.1\r\n";
                strHttpHeader += "Content-Type: application/octet-stream\r\n";
                strHttpHeader += "Content-Length: ";
                strHttpHeader += iTransmitDataLength.ToString();
                strHttpHeader += "\r\n";
                strHttpHeader += "\r\n";
                
                // Header als byte[] zusammenstellen
                byte[] baHttpHeaderData = new byte[strHttpHeader.Length];
                // Each character is cast to a byte. This works because the header holds only fixed
                // ASCII text and decimal digits.
                for (int i = 0; i < baHttpHeaderData.Length; i++) {
                    baHttpHeaderData[i] = (byte)strHttpHeader[i];
                }

                // Header senden
                try {
                    oNetWorkStream.Write(baHttpHeaderData, 0, baHttpHeaderData.Length);
                }
                catch (Exception oException) {
                    System.Diagnostics.Trace.WriteLine("TransmitData() sending Header failed");
                    throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
                }

                // Daten senden, blockweise da mit ITS er sonst probleme gab
                int iDataMissing = iTransmitDataLength;
                int iPaketOffset = 0;

                // The payload goes out in 16384-byte blocks, each flushed. Example: 40000 bytes
                // become 16384, 16384 and 7232. LastCommunicationTime is updated per block, so the
                // watchdog stays quiet during long uploads.
                int iMaxSendBlock = 16384;

                int iThisBlock = 0;
                while (iDataMissing > 0) {
                    if (iDataMissing > iMaxSendBlock) iThisBlock = iMaxSendBlock;
                    else iThisBlock = iDataMissing;
                    try {
                        oNetWorkStream.Write(baTransmitData, iPaketOffset, iThisBlock);
                        oNetWorkStream.Flush();
                    }
                    catch (Exception oException) {
                        System.Diagnostics.Trace.WriteLine("TransmitData() sending TransmitData failed");
                        throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
                    }

                    LastCommunicationTime = System.DateTime.Now;
                    iPaketOffset += iThisBlock;
                    iDataMissing -= iThisBlock;
                }


                // Antwort mit Timeout holen

                // Empfangenen Datenpaket als Request zurück geben

                byte[] baHttpHeaderAnsworBuffer = new byte[150];
                // The header buffer starts at 150 bytes, but the first read asks for only 140. If
                // the header end is missing, the next read fills the last 10 bytes, and once the
                // buffer is full it doubles to 300, 600 and so on.
                int iAnswerLength = 0;
                // Reads until the header end has arrived, growing the buffer when the header does
                // not fit; if the connection ends first, parsing fails and null is returned. Any
                // body bytes that come along in the same reads are carried over below.
                iAnswerLength = oNetWorkStream.Read(baHttpHeaderAnsworBuffer, 0, 140);
                // A zero-byte first read means the peer closed before answering; the method
                // returns null and finally releases the mutex.
                if (iAnswerLength <= 0) {
                    return oReceiveData;
                }
                // The whole received prefix is decoded again on every pass, so a header end split
                // across two reads is still found.
                while (System.Text.Encoding.ASCII.GetString(baHttpHeaderAnsworBuffer, 0, iAnswerLength).IndexOf("\r\n\r\n") < 0) {
                    if (iAnswerLength == baHttpHeaderAnsworBuffer.Length) Array.Resize(ref baHttpHeaderAnsworBuffer, baHttpHeaderAnsworBuffer.Length * 2);
                    int iHeaderBytesThisRead = oNetWorkStream.Read(baHttpHeaderAnsworBuffer, iAnswerLength, baHttpHeaderAnsworBuffer.Length - iAnswerLength);
                    if (iHeaderBytesThisRead <= 0) break;
                    iAnswerLength += iHeaderBytesThisRead;
                }

                // Signalisiert, das wirklich Daten empfangen worden
                LastCommunicationTime = System.DateTime.Now;

                // The parser requires the exact status line shown. Any other status, for example a
                // 404, gives a null result rather than an exception.
                string strHttpOK = "HTTP/1.1 200 OK\r\n";
                string strHttpContentLength = "Content-Length: ";
                string strHttpCRLF = "\r\n";
                string strHttpHeaderEnd = "\r\n" + "\r\n";

                int iImageLength = 0;
                string strHeaderdataCutted = System.Text.Encoding.ASCII.GetString(baHttpHeaderAnsworBuffer, 0, iAnswerLength);

                int iDatenStartOffset = strHeaderdataCutted.IndexOf(strHttpOK);
                if (iDatenStartOffset >= 0) {
                    int iContentLengthOffsetStart;
                    int iContentLengthOffsetEnd;

                    iContentLengthOffsetStart = iDatenStartOffset;
                    // Content-Length is searched from the status line onward and matched exactly
                    // and case-sensitively, with a single space after the colon.
                    iDatenStartOffset = strHeaderdataCutted.IndexOf(strHttpContentLength, iContentLengthOffsetStart);

                    if (iDatenStartOffset >= 0) {
                        iDatenStartOffset += strHttpContentLength.Length;
                        iContentLengthOffsetEnd = strHeaderdataCutted.IndexOf(strHttpCRLF, iDatenStartOffset);

                        if (iContentLengthOffsetEnd >= 0) {
                            iContentLengthOffsetStart = iContentLengthOffsetEnd;
                            string strImageLengthString = strHeaderdataCutted.Substring(iDatenStartOffset, iContentLengthOffsetEnd - iDatenStartOffset);
                            // A value that is not a number, or that overflows Int32, makes
                            // Convert.ToInt32 throw. The outer catch then rethrows it as a
                            // DeviceCommunicationException.
                            iImageLength = System.Convert.ToInt32(strImageLengthString);
                        }

                        // A Content-Length of 0 yields null, not an empty array.
                        if ((iImageLength > 0) && (iImageLength < Int32.MaxValue)) {
                            iDatenStartOffset = strHeaderdataCutted.IndexOf(strHttpHeaderEnd, iContentLengthOffsetStart);
                            if (iDatenStartOffset >= 0) {
                                iContentLengthOffsetStart = iDatenStartOffset + strHttpHeaderEnd.Length;
                                try {
                                    int iPageSize = 65536;
                                    // Body bytes that arrived with the header are counted first.
                                    // Example: 150 bytes read with the body starting at offset 120
                                    // carries over 30 bytes; with Content-Length 100000, 99970 are
                                    // still missing and the first buffer is min(100000, 30 +
                                    // 65536) = 65566 bytes.
                                    int iSumReceivedBytes = iAnswerLength - iContentLengthOffsetStart;
                                    int iDataMissing2 = iImageLength - iSumReceivedBytes;
                                    int iThisCycleBytes = 0;
                                    // Der Empfangspuffer wächst mit den tatsächlich empfangenen Daten bis zur angegebenen Content-Length
                                    oReceiveData = new byte[Math.Min(iImageLength, iSumReceivedBytes + iPageSize)];
                                    // Alle bereits empfangenen Daten in den Buffer kopieren
                                    if (iSumReceivedBytes > 0) {
                                        Array.Copy(baHttpHeaderAnsworBuffer, iContentLengthOffsetStart, oReceiveData, 0, iSumReceivedBytes);
                                    }
                                    while (iDataMissing2 > 0) {
                                        if (iDataMissing2 > iPageSize) iThisCycleBytes = iPageSize;
                                        else iThisCycleBytes = iDataMissing2;
                                        // The buffer grows only when the next read would overrun
                                        // it, to double its size or the needed size, capped at
                                        // Content-Length. Continuing the example: at 65566
                                        // received with 34434 missing, max(131132, 100000) =
                                        // 131132 is capped to 100000.
                                        if ((long)iSumReceivedBytes + iThisCycleBytes > oReceiveData.Length) {
                                            long lNewLength = Math.Max((long)oReceiveData.Length * 2, (long)iSumReceivedBytes + iThisCycleBytes);
                                            Array.Resize(ref oReceiveData, (int)Math.Min((long)iImageLength, lNewLength));
                                        }
                                        int iReceivedBytesThisCycle = 0;
                                        int iRetry = 0;
                                        // Each read is tried up to three times; a third exception
                                        // ends the loop and is passed on to the caller as a
                                        // DeviceCommunicationException.
                                        while (iRetry < 3) {
                                            try {
                                                // A read may return fewer bytes than requested; the
                                                // counters below advance by the actual count.
                                                iReceivedBytesThisCycle = oNetWorkStream.Read(oReceiveData, iSumReceivedBytes, iThisCycleBytes);
                                                iRetry = 3; break;
                                            }
                                            catch (Exception ex) {
                                                System.Diagnostics.Trace.WriteLine("TransmitData(): Inner Read retry " + iRetry.ToString() + " with " + ex.ToString());
                                                if (iRetry == 2) {
                                                    System.Diagnostics.Trace.WriteLine("TransmitData(): Inner Read completely failed, Abort now");
                                                    throw ex;
                                                }
                                            }
                                            iRetry++;
                                        }
                                        LastCommunicationTime = System.DateTime.Now;
                                        // A zero-byte read means the peer closed the connection
                                        // before Content-Length bytes arrived; this is reported
                                        // as an error.
                                        if (iReceivedBytesThisCycle == 0) {
                                            throw new System.IO.IOException("TransmitData(): Connection closed before all data was received");
                                        }
                                        iSumReceivedBytes += iReceivedBytesThisCycle;
                                        iDataMissing2 -= iReceivedBytesThisCycle;
                                    }
                                }
                                catch (Exception ex) {
                                    System.Diagnostics.Trace.WriteLine("TransmitData: Innere Read Exception:" + ex.ToString());
                                    // The exception is rethrown unchanged here and then wrapped by
                                    // the outer catch.
                                    throw;
                                }

                            }
                            else {
                                System.Diagnostics.Trace.WriteLine("TransmitData: Kein HTTP Headerende gefunden");
                            }
                        }
                        else {
                            System.Diagnostics.Trace.WriteLine("TransmitData: Content size <= 0");
                        }
                    }
                    else {
                        System.Diagnostics.Trace.WriteLine("TransmitData: Keine Content-Länge gefunden nach HTTP/1.1 200 OK");
                    }
                }
                else {
                    System.Diagnostics.Trace.WriteLine("TransmitData: Kein HTTP/1.1 200 OK gefunden");
                }
            }
            catch( Exception oException ) {
                // Every exception from this method is wrapped here, including the
                // DeviceCommunicationException thrown by the write steps, which ends up nested
                // inside a second one.
                throw new DeviceCommunicationException(m_oDevice, "TransmitData Exception", oException);
            }
            finally {
                // The mutex is held only when the lock produced a stream; when the wait succeeds
                // but the stream is unusable, DataSocket_Lock releases it and returns null.
                if (oNetWorkStream != null) {
                    DataSocket_Unlock();
                    oNetWorkStream = null;
                }
            }

            // On success this is a new array whose length equals Content-Length.
            return oReceiveData;
        }
        #endregion
        
        #region SendData, RequestData(Async)
        /// <summary>
        /// BeginnSendDataAsync(									<BR>
        ///		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage,							<BR>
        ///		byte[] baSendData									<BR>
        /// )
        /// </summary>
        /// <param name="itfSenderPackage"></param>
        /// <param name="baSendData"></param>
        /// <returns></returns>
        public override bool BeginnSendDataAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage, byte[] baSendData ) {
            // Send and request differ only in the flag passed to the transmit thread class: false
            // for send, true for request.
            return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
        }
        /// <summary>
        /// BeginnRequestDataAsync(							<BR>
        ///		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage,					<BR>
        ///		byte[] baSendData				<BR>
        /// )
        /// </summary>
        /// <param name="itfSenderPackage"></param>
        /// <param name="baSendData"></param>
        /// <returns></returns>
        public override bool BeginnRequestDataAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage, byte[] baSendData) {
            return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
        }

        /// <summary>
        /// BeginnTransmitDataAsync(								<BR>
        ///		Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage,						<BR>
        ///		byte[] oTransmitData,								<BR>
        ///		bool bIsRequest
        /// )
        /// </summary>
        /// <param name="itfSenderPackage"></param>
        /// <param name="oTransmitData"></param>
        /// <param name="bIsRequest"></param>
        /// <returns></returns>
        protected override bool BeginnTransmitDataAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest) {

            if (m_bIsConnected == false) return false;
            // A running async transfer is stopped and replaced before the data is checked, so even
            // a call with null data stops the previous transfer.
            if (m_oTransmitDataThreadClass != null) {
                m_oTransmitDataThreadClass.StopTransmitDataThread();
                m_oTransmitDataThreadClass = null;
            }

            try {
                if (oTransmitData == null) return false;

                int iTransmitDataLength = oTransmitData.GetLength(0);

                if (iTransmitDataLength <= 0) return false;
                
                // The thread class receives this communicator, the package, the data and the
                // request flag, and does the transfer on its own thread.
                m_oTransmitDataThreadClass = new Device_Communicator_TCPIP_TransmitDataThreadClass(this, itfSenderPackage, oTransmitData, bIsRequest);
                
                System.Diagnostics.Trace.Write("Starte TransmitDataAsync Thread mit SBO..-M:" + m_strDeviceNetwork_Address + ":" + m_iDeviceNetwork_DataPort.ToString() + "\r\n");

                // Schneidende Thread Starten
                if (! m_oTransmitDataThreadClass.StartTransmitDataThread() ) return false;

            }
            catch( Exception oException ) {
                throw new DeviceCommunicationException(m_oDevice, "Beginn Transmit Data Async failed", oException);
            }
            finally {
            }
            
            // True means only that the thread started; completion is not awaited here.
            return true;
        }

        /// <summary>
        /// EndSendDataAsync()
        /// </summary>
        /// <returns></returns>
        public override bool EndSendDataAsync() {
            return EndTransmitDataAsync();
        }

        /// <summary>
        /// EndRequestDataAsync()
        /// </summary>
        /// <returns></returns>
        public override bool EndRequestDataAsync() {
            return EndTransmitDataAsync();
        }

        /// <summary>
        /// EndTransmitDataAsync()
        /// </summary>
        /// <returns></returns>
        protected override bool EndTransmitDataAsync() {
            // Ending does not wait for or return a result. It stops any transmit thread and always
            // returns true.
            if (m_oTransmitDataThreadClass != null) {
                m_oTransmitDataThreadClass.StopTransmitDataThread();
                m_oTransmitDataThreadClass = null;
            }

            return true;
        }
        #endregion

        #region Devi. Comm status

        /// <summary>
        /// Status
        /// </summary>
        public override eDevice_CommunicatorStatus Status {
            get {
                // Status reflects only the connected flag, with no probe of the socket. The flag
                // is cleared at the start of DataSocket_DisConnect and after a failed connect.
                if (m_bIsConnected == false) return eDevice_CommunicatorStatus.Offline;
                return eDevice_CommunicatorStatus.OK_Online;
            }
        }

        #endregion

        #region protected members
        /// <summary>
        /// The address and both ports are copied from the network properties in Connect. The data
        /// port is used for this socket and the message port for the reception thread.
        /// </summary>
        protected string m_strDeviceNetwork_Address;
        protected int m_iDeviceNetwork_DataPort;
        protected int m_iDeviceNetwork_MessagePort;
        protected bool m_bUseProxy = false;                                 // not implemented, obsolut
        
        /// <summary>
        /// Timeout in milliseconds, used as a multiplier for socket timeouts, the connect abort
        /// timer and the mutex waits.
        /// </summary>
        protected int m_iTimeOut = 0;
        
        /// <summary>
        /// Shared across the caller, the timer and the thread callbacks without a lock. It is set
        /// by DataSocket_Connect and cleared by DataSocket_DisConnect.
        /// </summary>
        protected bool m_bIsConnected = false;

        #endregion
        
        #region private members
        private Device_Communicator_TCPIP_MsgReceptionThreadClass m_oMessageReception_ThreadClass = null;
        private Device_Communicator_TCPIP_TransmitDataThreadClass m_oTransmitDataThreadClass = null;

        /// <summary>
        /// Guards m_oDataStream. DataSocket_DisConnect closes it and assigns a new instance, so it
        /// is never left null.
        /// </summary>
        private Mutex m_oMutexDataSocket = new Mutex();
        private TcpClient m_oTCPDataSocket = null;
        private NetworkStream m_oDataStream = null;

        /// <summary>
        /// Set by StopCommunicationWatchDog and cleared by StartCommunicationWatchDog; it is read
        /// by watchdog ticks on pool threads.
        /// </summary>
        protected bool m_bDoStopCommunicationWatchDog = false;
        private System.Threading.Timer m_oCommunicationWatchDogTimer = null;
        /// <summary>
        /// A 4 s period, used both as the watchdog timer interval and as the base of the 3.5 s
        /// quiet threshold.
        /// </summary>
        private TimeSpan m_oCommunicationWatchDogTimeOut = new TimeSpan(0, 0, 0, 4, 0);
        /// <summary>
        /// Set under lock(this) in the watchdog and cleared in its finally block, so at most one
        /// tick does the check at a time.
        /// </summary>
        private bool m_bCommunicationWatchDog_InProgress = false;
        #endregion
    }
}
