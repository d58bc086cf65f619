/*
 * Runs one asynchronous exchange with a device on a background thread. It sends a byte array as
 * the body of an HTTP POST over the communicator's network stream, then reads the response header
 * and body into m_baReceivedData. The constructor stores the communicator, the communication
 * package and the data, and StartTransmitDataThread launches TransmitDataAsync_Thread.
 * StopTransmitDataThread and Dispose set a stop flag, guarded by lock(this), that the worker
 * checks between blocks. On every exit the worker's finally block unlocks the data socket and
 * tries to report the result through the package's request-ready or send-ready raise method,
 * chosen by the constructor's request flag.
 */
using System;
using System.Net.Sockets;
using System.Text;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
    //--------------------------------------------------------------------------------
    /// <summary>Device_Communicator_TCPIP_TransmitDataThreadClass.cs</summary>
    /// <remarks>
    /// programm description
    /// ====================
    /// This class may be used as a controlling service/thread for an asynchronous transmit data message.
    /// Therefore the thread may be started, and when the transmission
    /// of data is completed, the thread will call SendDataAsync_Ready() or
    /// RequestDataAsync_Ready(), which raise the ready event of the communication package.
    /// </remarks>
    //--------------------------------------------------------------------------------
    public class Device_Communicator_TCPIP_TransmitDataThreadClass
    {
        //--------------------------------------------------------------------------------
        /// <summary>Variables</summary>
        //--------------------------------------------------------------------------------
        #region Variables
        private bool m_bIsRequest = false;

        /// <summary>
        /// reference to the device communicator where the TransmitDataAsync() from itfCommunicationPackage was raised.
        /// </summary>
        private Device_Communicator_TCPIP m_oDeviceCommunicator = null;

        /// <summary>
        /// the data to transmit. byte[] reference which was given to TransmitDataAsync().
        /// should be locked during a data transmission
        /// </summary>
        private byte[] m_baSendData = null;

        /// <summary>
        /// the received data. byte[] reference which will contain the received data already.
        /// </summary>
        private byte[] m_baReceivedData = null;

        /// <summary>
        /// when the thread is requested to stop, its value will be changed to true.
        /// </summary>
        private bool m_bStopThread = true;

        /// <summary>
        /// true, when thread was asked to stop itself.
        /// </summary>
        public bool IsStopThread
        {
            // Reads the flag under the same lock that writers use, so the worker thread sees a
            // value set from another thread.
            get
            {
                bool CurrentValueWasStopThread = false;
                lock (this)
                {
                    CurrentValueWasStopThread = m_bStopThread;
                }
                return (CurrentValueWasStopThread);
            }
        }

        /// <summary>
        /// reference for the thread for sending data to the device
        /// </summary>
        protected System.Threading.Thread m_oTransmitDataAsync_Thread = null;

        /// <summary>
        /// reference to the communication package (resp. to the device communicator) given by SendPackageAsync
        /// </summary>
        protected ICommunicationPackage m_itfCommunicationPackage = null;

        /// <summary>
        /// Set once by Dispose and read without a lock.
        /// </summary>
        protected bool m_bIsDisposed = false;
        #endregion

        //--------------------------------------------------------------------------------
        /// <summary>Constructors/Destructors</summary>
        //--------------------------------------------------------------------------------
        #region Constructors/Destructors
        public Device_Communicator_TCPIP_TransmitDataThreadClass(Device_Communicator_TCPIP oDeviceCommunicator,
                                                          ICommunicationPackage itfCommunicationPackage,
                                                          byte[] baSendData, bool bIsRequest)
        {
            // Each null check throws before any field is assigned, so a half-initialised object is
            // never returned.
            if (oDeviceCommunicator == null) throw (new ArgumentNullException("Device_Communicator oDeviceCommunicator", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference"));
            if (itfCommunicationPackage == null) throw (new ArgumentNullException("ICommunicationPackage itfCommunicationPackage", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference"));
            if (baSendData == null) throw (new ArgumentNullException("byte[] baSendData", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference"));

            // Only references are stored. The send array is not copied, so the caller's array is
            // the one written to the socket while the thread runs.
            m_oDeviceCommunicator = oDeviceCommunicator;
            m_itfCommunicationPackage = itfCommunicationPackage;
            m_baSendData = baSendData;
            m_bIsRequest = bIsRequest;

            // The flag starts as true, so the object counts as stopped until
            // StartTransmitDataThread clears it.
            lock (this)
            {
                m_bStopThread = true;
            }
        }

        /// <summary>
        /// The finalizer only runs Dispose, which sets the flag and drops references; it neither
        /// joins nor aborts the thread.
        /// </summary>
        ~Device_Communicator_TCPIP_TransmitDataThreadClass()
        {
            this.Dispose();
        }

        public bool IsDisposed()
        {
            return (m_bIsDisposed);
        }

        public virtual void Dispose()
        {
            // A second call returns at once.
            if (m_bIsDisposed == true) return;
            m_bIsDisposed = true;

            lock (this)
            {
                m_bStopThread = true;    // cancels the thread
            }

            // The worker reads m_oDeviceCommunicator again at several points, and the ready
            // methods read the package field. Clearing them during a transfer ends that transfer
            // through the general catch with failure, and the ready call's exception is only
            // traced.
            m_oDeviceCommunicator = null;
            m_itfCommunicationPackage = null;
        }
        #endregion

        //--------------------------------------------------------------------------------
        /// <summary>Public Methods</summary>
        //--------------------------------------------------------------------------------
        #region Public Methods
        public bool StartTransmitDataThread()
        {
            // A thread from an earlier start is stopped and dropped before a new one is created.
            if (m_oTransmitDataAsync_Thread != null)
            {
                System.Diagnostics.Trace.Write("Abbruch, da noch ein Thread läuft");
                StopTransmitDataThread();
            }

            m_oTransmitDataAsync_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(TransmitDataAsync_Thread));
            // The cast throws InvalidCastException if Device does not implement
            // IDevice_NetworkProperties. That happens before the stop flag is cleared, so the
            // thread is never started.
            m_oTransmitDataAsync_Thread.Name = "TransmitDataAsync_Thread for " + ((IDevice_NetworkProperties)m_oDeviceCommunicator.Device).DeviceName;

            // A background thread does not keep the process alive when all foreground threads have
            // ended.
            m_oTransmitDataAsync_Thread.IsBackground = true;
            // Clears the flag before Start, so the worker's first check does not see the true
            // value set by the constructor.
            lock (this)
            {
                m_bStopThread = false;
            }

            m_oTransmitDataAsync_Thread.Start();
            // Always returns true. The outcome of the transfer is reported only through the ready
            // callbacks.
            return (true);
        }

        ///<summary>
        ///--------------------------------------------------------------------------------
        /// Synchronizes the termination of this thread.
        /// The return value indicates, whether the  termination of the thread was
        /// successful within a specific time, or not.
        ///</summary>
        ///
        public bool StopTransmitDataThread()
        {
            // The flag is only checked after each written block and each body read, so a worker
            // blocked inside Read is not woken by it.
            lock (this)
            {
                m_bStopThread = true;    // cancels the thread
            }

            if (m_oTransmitDataAsync_Thread != null)
            {
                // Escalating wait: 100 ms, then 200 ms, then Join for 200 ms. That is up to about
                // 500 ms before Abort, followed by another 200 ms Join.
                System.Threading.Thread.Sleep(100);
                if (m_oTransmitDataAsync_Thread.IsAlive == true)
                {
                    System.Threading.Thread.Sleep(200);
                    if (m_oTransmitDataAsync_Thread.IsAlive == true)
                        if (m_oTransmitDataAsync_Thread.Join(200) == false)
                        {
                            try
                            {
                                // Any exception from Abort, such as on runtimes that do not
                                // support it, is only traced.
                                m_oTransmitDataAsync_Thread.Abort();
                                m_oTransmitDataAsync_Thread.Join(200);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.WriteLine(e.Message);
                            }
                        }
                }
                // The reference is dropped even if the thread is still alive.
                m_oTransmitDataAsync_Thread = null;
            }
            // Always returns true, whether or not the thread ended in time.
            return (true);
        }
        #endregion

        //--------------------------------------------------------------------------------
        /// <summary>Protected Methods</summary>
        //--------------------------------------------------------------------------------
        #region Protected Methods
        ///<summary>
        ///--------------------------------------------------------------------------------
        /// callback for the logical layer, if sending data to the device was completed.
        /// 
        /// Typically for use of this result inside the transmit thread, or by delegation into
        /// the main thread by raising an event, ... 
        ///</summary>
        ///<param name="iSuccess">
        /// Returns true, when the transmitting of data was successfull.
        /// Returns false, when an error occurs or a time out, ...
        ///</param>
        protected void SendDataAsync_Ready(bool iSuccess)
        {
            try
            {
                // m_baReceivedData is null if no body was parsed and may be partial on failure. On
                // success its length equals the Content-Length value exactly.
                SendPackageAsync_Ready_EventArgs oEventArgs = new SendPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);
                m_itfCommunicationPackage.SendPackageAsync_Ready_Raise(m_oDeviceCommunicator, oEventArgs);
            }
            catch (System.Threading.ThreadAbortException e)
            {
                // ResetAbort cancels the pending abort so the worker can finish its finally block.
                // ExceptionState is null when Abort was called without an argument.
                System.Threading.Thread.ResetAbort();
                System.Diagnostics.Trace.WriteLine((string)e.ExceptionState);
            }
        }
        ///<summary>
        ///--------------------------------------------------------------------------------
        /// callback for the logical layer, if requesting data from the device was completed.
        /// 
        /// Typically for use of this result inside the transmit thread, or by delegation into
        /// the main thread by raising an event, ... 
        ///</summary>
        ///<param name="iSuccess">
        /// Returns true, when the transmitting of data was successfull.
        /// Returns false, when an error occurs or a time out, ...
        ///</param>
        protected void RequestDataAsync_Ready(bool iSuccess)
        {
            try
            {
                // Same pattern as SendDataAsync_Ready, with the request event arguments and raise
                // method.
                RequestPackageAsync_Ready_EventArgs oEventArgs = new RequestPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);

                m_itfCommunicationPackage.RequestPackageAsync_Ready_Raise(m_oDeviceCommunicator, oEventArgs);
            }
            catch (System.Threading.ThreadAbortException e)
            {
                System.Threading.Thread.ResetAbort();
                System.Diagnostics.Trace.WriteLine((string)e.ExceptionState);
            }
        }

        ///<summary>
        ///--------------------------------------------------------------------------------
        /// Thread for sending data to a device. 
        /// When the data transmission is completed,
        /// it will call the method RequestDataAsync_Ready() or SendDataAsync_Ready().
        ///</summary>
        public void TransmitDataAsync_Thread()
        {
            // Starts as false, so every early return below is reported as a failure by the finally
            // block.
            bool bSuccess = false;
            NetworkStream oNetworkStream = null;
            Device_Communicator_TCPIP oLockedCommunicator = null;

            try
            {
                if (m_baSendData == null)
                {
                    bSuccess = false; return;
                }

                // For this one-dimensional array GetLength(0) equals Length; an empty array ends
                // with failure.
                int iLengthOfData = m_baSendData.GetLength(0);
                if (iLengthOfData <= 0)
                {
                    bSuccess = false; return;
                }

                // A local copy is taken so that the finally block unlocks the same communicator
                // even if Dispose clears the field meanwhile.
                oLockedCommunicator = m_oDeviceCommunicator;
                if (oLockedCommunicator == null)
                {
                    bSuccess = false; return;
                }

                // When this returns a stream, DataSocket_Unlock is called in finally. A null
                // return fails without an unlock.
                oNetworkStream = oLockedCommunicator.DataSocket_Lock();
                if (oNetworkStream == null)
                {
                    bSuccess = false; return;
                }

                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: Write() Data with " + iLengthOfData.ToString() + "Bytes\r\n");
                // Example for 5 data bytes: "POST /TORNETOR_MA HTTP/1.1\r\nContent-Type:
                // application/octet-stream\r\nContent-Length: 5\r\n\r\n". The blank line ends the
                // header.
                string sHeader = "";
                sHeader += "POST /TORNETOR_MA HTTP/1.1\r\n";
                sHeader += "Content-Type: application/octet-stream\r\n";
                sHeader += "Content-Length: ";
                sHeader += iLengthOfData.ToString();
                sHeader += "\r\n";
                sHeader += "\r\n";
                byte[] bWriteData = new byte[sHeader.Length];
                // Casting each char to a byte works here because the header contains only ASCII
                // characters.
                for (int i = 0; i < bWriteData.Length; i++) bWriteData[i] = (byte)sHeader[i];
                try
                {
                    oNetworkStream.Write(bWriteData, 0, bWriteData.Length);
                }
                catch (Exception e1)
                {
                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread() sending Header failed");
                    // The wrapped exception is caught by the general catch below, which records
                    // failure.
                    throw (new DeviceCommunicationException(m_oDeviceCommunicator.Device, "TransmitData Exception", e1));
                }

                int iToWrite = iLengthOfData;
                int iPos = 0;
                // The body is written in blocks of at most 16384 bytes. Example: 40000 bytes go
                // out as 16384, 16384 and 7232.
                int iLenOfBlock1 = 16384; // 2^14
                int iLenOfBlock = 0;

                while (iToWrite > 0)
                {
                    if (iToWrite > iLenOfBlock1)
                        iLenOfBlock = iLenOfBlock1;
                    else
                        iLenOfBlock = iToWrite;

                    try
                    {
                        oNetworkStream.Write(m_baSendData, iPos, iLenOfBlock);
                        // Flushes after every block, so each block is pushed to the stream before
                        // the stop flag is checked.
                        oNetworkStream.Flush();
                    }
                    catch (Exception e2)
                    {
                        System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread() sending TransmitData failed");
                        throw (new DeviceCommunicationException(m_oDeviceCommunicator.Device, "TransmitData Exception", e2));
                    }

                    // Updated after each block, so a long upload keeps refreshing the
                    // communicator's last activity time.
                    m_oDeviceCommunicator.LastCommunicationTime = DateTime.Now;
                    iPos += iLenOfBlock;
                    iToWrite -= iLenOfBlock;

                    // A stop request between blocks ends the transfer and leaves only part of the
                    // body sent.
                    if (this.IsStopThread == true)
                    {
                        bSuccess = false; return;
                    }
                }

                if (this.IsStopThread == true)
                {
                    bSuccess = false; return;
                }

                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: GetResponse()\r\n");
                // The 150-byte buffer doubles whenever it fills: 150, 300, 600 and so on.
                byte[] baReadBuffer = new byte[150];
                int iLenOfContent;
                int iLenOfData = 0;
                // Reads until the blank line that ends the header has arrived or the peer closes
                // the connection. The buffer grows when the header does not fit. Otherwise
                // one of the header branches below logs and the transfer fails.
                int iLenHeaderRead;
                while (true)
                {
                    if (iLenOfData == baReadBuffer.Length)
                        Array.Resize(ref baReadBuffer, baReadBuffer.Length * 2);
                    // A Read can also return body bytes that follow the header. They stay in the
                    // buffer and are copied out further down. A return of 0 means the peer closed
                    // the connection.
                    iLenHeaderRead = oNetworkStream.Read(baReadBuffer, iLenOfData, baReadBuffer.Length - iLenOfData);
                    if (iLenHeaderRead <= 0) break;
                    iLenOfData += iLenHeaderRead;
                    // The whole buffer is decoded again on each pass so that a blank line split
                    // across two reads is still found.
                    if (Encoding.ASCII.GetString(baReadBuffer, 0, iLenOfData).IndexOf("\r\n\r\n") >= 0) break;
                }
                // Nothing received at all is a failure.
                if (iLenOfData <= 0)
                {
                    bSuccess = false; return;
                }

                m_oDeviceCommunicator.LastCommunicationTime = DateTime.Now;
                // ASCII decoding maps each byte to one char, so string indices below are also byte
                // offsets into baReadBuffer.
                string sReadBuffer = Encoding.ASCII.GetString(baReadBuffer, 0, iLenOfData);
                // The status line must match this exact text. Any other status code or reason
                // phrase takes the last else branch and fails.
                string sToken1 = "HTTP/1.1 200 OK\r\n";
                string sToken2 = "Content-Length: ";
                string sToken3 = "\r\n";
                string sToken4 = "\r\n\r\n";
                int iStartIndex;
                int idxToken2;
                int idxToken3;
                int iRet;
                string sSub;

                int iEndIndex = sReadBuffer.IndexOf(sToken1);
                if (iEndIndex >= 0)
                {
                    iStartIndex = iEndIndex;
                    // The search for Content-Length is case-sensitive and starts at the status
                    // line.
                    idxToken2 = sReadBuffer.IndexOf(sToken2, iStartIndex);
                    if (idxToken2 >= 0)
                    {
                        idxToken2 += sToken2.Length;
                        idxToken3 = sReadBuffer.IndexOf(sToken3, idxToken2);
                        if (idxToken3 >= 0)
                        {
                            iStartIndex = idxToken3;
                            // Takes the text between "Content-Length: " and the next CRLF, for
                            // example "1234" becomes 1234. A non-numeric value throws
                            // FormatException, which the general catch turns into failure.
                            sSub = sReadBuffer.Substring(idxToken2, idxToken3 - idxToken2);
                            iRet = System.Convert.ToInt32(sSub);
                        }
                        else
                            iRet = 0;
                        // A missing CRLF, a zero or negative length, or exactly Int32.MaxValue all
                        // go to the "Content size" branch.
                        if ((iRet > 0) && (iRet < Int32.MaxValue))
                        {
                            // The header end is searched after the Content-Length line.
                            // iStartIndex then points at the first body byte.
                            iEndIndex = sReadBuffer.IndexOf(sToken4, iStartIndex);
                            if (iEndIndex >= 0)
                            {
                                iStartIndex = iEndIndex + sToken4.Length;
                                try
                                {
                                    int iLenRead;
                                    int iLenBlock = 0x10000;
                                    // Number of body bytes that already arrived together with the
                                    // header.
                                    iLenOfContent = iLenOfData - iStartIndex;
                                    // The first allocation is capped both by the announced length
                                    // and by the bytes already received plus 64 KiB. Example: iRet
                                    // 200000 with 100 bytes already read gives min(200000, 65636)
                                    // = 65636.
                                    m_baReceivedData = new byte[Math.Min(iRet, iLenOfContent + iLenBlock)];
                                    // Bytes of the body still to be read. If more than iRet bytes
                                    // arrived with the header, the value goes negative, the copy
                                    // below throws, and the inner catch ends with failure.
                                    int iLenPruefsumme = iRet - iLenOfContent;
                                    int iLenMax;

                                    if (iLenOfContent > 0)
                                        Array.Copy(baReadBuffer, iStartIndex, m_baReceivedData, 0, iLenOfContent);
                                    // Reads at most 64 KiB per pass until the remaining count
                                    // reaches zero.
                                    while (iLenPruefsumme > 0)
                                    {
                                        if (iLenPruefsumme > iLenBlock)
                                            iLenMax = iLenBlock;
                                        else
                                            iLenMax = iLenPruefsumme;
                                        // Grows the buffer to the larger of double its size and
                                        // the size needed, but never beyond iRet. Example: length
                                        // 65636 full, iLenMax 65536 gives min(200000, max(131272,
                                        // 131172)) = 131272. Long arithmetic keeps the doubling
                                        // from overflowing.
                                        if (m_baReceivedData.Length - iLenOfContent < iLenMax)
                                            Array.Resize(ref m_baReceivedData, (int)Math.Min((long)iRet, Math.Max((long)m_baReceivedData.Length * 2, (long)iLenOfContent + iLenMax)));
                                        // Read may return fewer bytes than requested; the loop
                                        // simply continues with the rest.
                                        iLenRead = oNetworkStream.Read(m_baReceivedData, iLenOfContent, iLenMax);
                                        m_oDeviceCommunicator.LastCommunicationTime = DateTime.Now;
                                        // The peer closed early. The length check below then
                                        // reports failure.
                                        if (iLenRead == 0) break;
                                        iLenOfContent += iLenRead;
                                        iLenPruefsumme -= iLenRead;
                                        if (this.IsStopThread == true)
                                        {
                                            bSuccess = false; return;
                                        }
                                    }
                                    // Success only when exactly the announced number of bytes was
                                    // received.
                                    if (iRet == iLenOfContent)
                                    {
                                        bSuccess = true; return;
                                    }
                                    else
                                    {
                                        bSuccess = false; return;
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    // Traced only, so bSuccess stays false and the finally block
                                    // reports failure.
                                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Innere Read Exception:" + e.ToString());
                                }
                            }
                            else
                            {
                                System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Kein HTTP Headerende gefunden");
                            }
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Content size <= 0");
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Keine Content-Länge gefunden nach HTTP/1.1 200 OK");
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Kein HTTP/1.1 200 OK gefunden");
                }
            }
            catch (System.Threading.ThreadAbortException e)
            {
                // The abort comes from StopTransmitDataThread. Resetting it lets the worker leave
                // the catch normally and still run the callbacks in finally.
                System.Threading.Thread.ResetAbort();
                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + e.ToString() + "\r\n");
                bSuccess = false;
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + e.ToString() + "\r\n");
                bSuccess = false;
            }
            finally
            {
                // Unlocks through the local copy, and only if the lock returned a stream.
                if (oNetworkStream != null)
                {
                    oLockedCommunicator.DataSocket_Unlock();
                    oNetworkStream = null;
                }

                // The ready callback runs on this worker thread, after the socket has been
                // unlocked. Its exceptions are only traced.
                try
                {
                    if (m_bIsRequest)
                        RequestDataAsync_Ready(bSuccess);
                    else
                        SendDataAsync_Ready(bSuccess);
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + e.ToString() + "\r\n");
                }
            }
        }
        #endregion // Protected Methods
    }
}
