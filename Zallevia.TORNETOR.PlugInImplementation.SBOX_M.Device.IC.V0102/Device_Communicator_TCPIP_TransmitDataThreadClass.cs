/*
 * Sends a byte payload to a device as an HTTP/1.1 POST over a network stream on a background
 * thread, reads back the HTTP response body, and reports the result to a communication package.
 * The constructor stores the communicator, package, payload and request flag;
 * StartTransmitDataThread runs TransmitDataAsync_Thread, and StopTransmitDataThread or Dispose ask
 * it to end through a stop flag guarded by lock(this). The worker locks the communicator's data
 * socket, writes the header and then the payload in chunks, parses the response header and
 * collects the body into m_baReceivedData. Its finally block unlocks the socket and raises exactly
 * one ready callback, with the final success flag. Defining TRACE keeps the
 * System.Diagnostics.Trace calls compiled in.
 */
#define TRACE

using System;
using System.Data;
using System.Text;

using System.Net.Sockets;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// thread for sending and receiving data
    /// </summary>
    public class Device_Communicator_TCPIP_TransmitDataThreadClass
    {
        /// <summary>
        /// true if the transfer is a request, false if it is a send
        /// </summary>
        private bool m_bIsRequest = false;

        /// <summary>
        /// Allow access to the thread stop flag
        /// </summary>
        public bool IsStopThread
        {
            get
            {
                bool bErg = false;

                // The lock pairs with the writes in the constructor, StartTransmitDataThread,
                // StopTransmitDataThread and Dispose, which run on other threads than the worker
                // that polls this property.
                lock (this)
                {
                    bErg = m_bStopThread;
                }

                return bErg;
            }
        }

        /// <summary>
        /// Supplies the socket lock, Device and LastCommunicationTime; Dispose sets it to null.
        /// </summary>
        private Device_Communicator_TCPIP m_oDeviceCommunicator = null;
        /// <summary>
        /// Never null after construction; sent after the HTTP header in chunks of at most 16 KiB.
        /// </summary>
        private byte[] m_baSendData = null;
        /// <summary>
        /// Stays null until the worker reaches body reading; then it holds whatever body bytes
        /// arrived, full or partial, and is handed to the ready callbacks.
        /// </summary>
        private byte[] m_baReceivedData = null;

        /// <summary>
        /// True means stopped or asked to stop; only StartTransmitDataThread sets it to false.
        /// </summary>
        private bool m_bStopThread = true;

        /// <summary>
        /// StopTransmitDataThread sets this back to null, even when the thread is still alive.
        /// </summary>
        protected System.Threading.Thread m_oTransmitDataAsync_Thread = null;

        /// <summary>
        /// Receives the ready event at the end of every worker run.
        /// </summary>
        protected Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage m_itfCommunicationPackage = null;

        /// <summary>
        /// remember internal state
        /// </summary>
        protected bool m_bIsDisposed = false;

        /// <summary>
        /// Object constructor.
        /// </summary>
        public Device_Communicator_TCPIP_TransmitDataThreadClass(Device_Communicator_TCPIP oDeviceCommunicator, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage itfCommunicationPackage, byte[] baSendData, bool bIsRequest)
        {
            // All three references must be non-null; bIsRequest only decides which ready event
            // fires at the end.
            if (oDeviceCommunicator == null)
                throw new System.ArgumentNullException("Device_Communicator oDeviceCommunicator", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");

            if (itfCommunicationPackage == null)
                throw new System.ArgumentNullException("ICommunicationPackage itfCommunicationPackage", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");

            if (baSendData == null)
                throw new System.ArgumentNullException("byte[] baSendData", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");

            m_oDeviceCommunicator = oDeviceCommunicator;

            m_itfCommunicationPackage = itfCommunicationPackage;

            m_baSendData = baSendData;

            m_bIsRequest = bIsRequest;

            lock (this)
            {
                // Until StartTransmitDataThread runs, IsStopThread reports true.
                m_bStopThread = true;
            }
        }

        /// <summary>
        /// Object destructor. 
        /// </summary>
        ~Device_Communicator_TCPIP_TransmitDataThreadClass()
        {
            // Dispose only raises the stop flag and drops references; it does not wait for or
            // abort the thread.
            Dispose();
        }
        /// <summary>
        /// find out if the object has been disposed
        /// </summary>
        /// <returns></returns>
        public bool IsDisposed()
        {
            return m_bIsDisposed;
        }

        /// <summary>
        /// Dispose-Methode
        /// explicit object lifetime control
        /// </summary>
        /// <remarks>
        /// destroy all encapsulated references
        ///
        ///</remarks>
        public virtual void Dispose()
        {
            // Repeated calls return at once, so the finalizer after an explicit Dispose does
            // nothing.
            if (m_bIsDisposed)
                return;

            m_bIsDisposed = true;

            lock (this)
            {
                // A running worker sees this at its next check, after a sent chunk or a received
                // body chunk, and ends with failure.
                m_bStopThread = true;
            }

            // A worker still running after this sees a null communicator on its next use; its
            // finally block unlocks the socket through the reference it took at start.
            m_oDeviceCommunicator = null;

            m_itfCommunicationPackage = null;
        }

        /// <summary>
        /// Neuen Thread starten, der Request asynchrom zur Datenübertragung abschickt
        /// </summary>
        /// <returns></returns>
        public bool StartTransmitDataThread()
        {
            // Stopping a previous thread can block for roughly 700 ms in the worst case before the
            // new one starts.
            if (m_oTransmitDataAsync_Thread != null)
            {
                System.Diagnostics.Trace.Write("Abbruch, da noch ein Thread läuft");
                StopTransmitDataThread();
            }

            m_oTransmitDataAsync_Thread = new System.Threading.Thread(new ThreadStart(TransmitDataAsync_Thread));

            // Needs m_oDeviceCommunicator and its Device as IDevice_NetworkProperties, so this
            // must run before Dispose, which nulls the communicator.
            m_oTransmitDataAsync_Thread.Name = ("TransmitDataAsync_Thread for " + ((IDevice_NetworkProperties)m_oDeviceCommunicator.Device).DeviceName);

            // A background thread does not keep the process alive.
            m_oTransmitDataAsync_Thread.IsBackground = true;

            lock (this)
            {
                // Cleared before Start so the worker's first stop check cannot see the value from
                // construction.
                m_bStopThread = false;
            }

            m_oTransmitDataAsync_Thread.Start();

            return true;
        }

        /// <summary>
        /// Thread anhalten, der asynchrom Daten schreibt
        /// </summary>
        /// <returns></returns>
        public bool StopTransmitDataThread()
        {
            // The flag is set first so a worker between chunks can end by itself before the waits
            // below.
            lock (this)
            {
                m_bStopThread = true;
            }

            if (m_oTransmitDataAsync_Thread != null)
            {
                // Waiting escalates: 100 ms sleep, 200 ms sleep, Join for 200 ms, then Abort with
                // another 200 ms Join, about 700 ms in total.
                System.Threading.Thread.Sleep(100);

                if (m_oTransmitDataAsync_Thread.IsAlive == true)
                {
                    //100ms ist mir zu kurz
                    System.Threading.Thread.Sleep(200);
                    if (m_oTransmitDataAsync_Thread.IsAlive == true)
                    {
                        //Join liefert true, wenn der Thread sich beendet
                        if (m_oTransmitDataAsync_Thread.Join(200) == false)
                        {
                            //Abort soll ThreadAbortException im Thread auslösen
                            try
                            {
                                // The abort raises ThreadAbortException in the worker, whose
                                // handler calls ResetAbort so its finally still unlocks the socket
                                // and fires the callback; on runtimes that do not support Abort
                                // the call throws and the catch below only traces it.
                                m_oTransmitDataAsync_Thread.Abort();

                                m_oTransmitDataAsync_Thread.Join(200);
                            }
                            catch (Exception thr)
                            {
                                System.Diagnostics.Trace.WriteLine(thr.Message);
                            }
                        }
                        // wenn der Thread immer noch lebt, ist hier Ende
                    }
                }

                // The reference is dropped whether or not the thread ended.
                m_oTransmitDataAsync_Thread = null;
            }

            return true;
        }

        /// <summary>
        /// Callback für asynchromes Write vom Kommunikations-Kanal
        /// </summary>
        protected void SendDataAsync_Ready(bool iSuccess)
        {
            try
            {
                // m_baReceivedData is null here if the worker stopped before reading a body; the
                // communicator is passed as sender.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs oArg = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);

                m_itfCommunicationPackage.SendPackageAsync_Ready_Raise(m_oDeviceCommunicator, oArg);
            }

            catch (System.Threading.ThreadAbortException abrt)
            {
                // ResetAbort keeps the abort from being raised again at the end of the catch, so
                // the worker's finally ends normally.
                System.Threading.Thread.ResetAbort();

                //Abbruch wurde von aussen bedingt
                System.Diagnostics.Trace.WriteLine((string)abrt.ExceptionState);
            }
        }

        /// <summary>
        /// Callback für asynchromes Read vom Kommunikations-Kanal
        /// </summary>
        protected void RequestDataAsync_Ready(bool iSuccess)
        {
            try
            {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs oArg = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);

                // The same data as the send path is handed on; only the raised event differs.
                m_itfCommunicationPackage.RequestPackageAsync_Ready_Raise(m_oDeviceCommunicator, oArg);
            }

            catch (System.Threading.ThreadAbortException exc)
            {
                System.Threading.Thread.ResetAbort();

                //Abbruch wurde von aussen bedingt
                System.Diagnostics.Trace.WriteLine((string)exc.ExceptionState);
            }
        }

        /// <summary>
        /// new thread for Reading asynchrom from TCPIP
        /// </summary>
        public void TransmitDataAsync_Thread()
        {
            // Stays false on every early return and on every exception; only a complete body sets
            // it to true.
            bool bSuccess = false;
            System.Net.Sockets.NetworkStream oDataSocket = null;
            // The local copy lets the finally block unlock the socket even if Dispose nulls the
            // field meanwhile.
            Device_Communicator_TCPIP oDeviceCommunicator = m_oDeviceCommunicator;

            try   // bei Fehler in Thread muss Beendigungs Signal an die Anwendung gesendet werden
            {

                // Verarbeite übergebene Parameter

                if (m_baSendData == null)
                {
                    bSuccess = false;
                    return;
                }

                // GetLength(0) of a one-dimensional array is its length; an empty payload fails
                // without locking the socket.
                int iOutBufferLength = m_baSendData.GetLength(0);

                if (iOutBufferLength <= 0)
                {
                    bSuccess = false;
                    return;
                }

                if (oDeviceCommunicator == null)
                {
                    bSuccess = false;
                    return;
                }

                // blockiert die Kommunikation / Rückgabeparameter ersetzt DisableDataReception !!

                oDataSocket = oDeviceCommunicator.DataSocket_Lock();

                // A null stream means no socket lock was taken, so the finally block skips the
                // unlock.
                if (oDataSocket == null)
                {
                    bSuccess = false;
                    return;
                }

                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: Write() Data with " + iOutBufferLength.ToString() + "Bytes\r\n");

                string strMessageHeader = "";

                // For a 40000-byte payload the header reads the request line, the content type,
                // "Content-Length: 40000" and an empty line.
                strMessageHeader += "POST /TORNETOR_MA HTTP/1.1\r\n";
                strMessageHeader += "Content-Type: application/octet-stream\r\n";
                strMessageHeader += "Content-Length: ";
                strMessageHeader += iOutBufferLength.ToString();
                strMessageHeader += "\r\n";
                strMessageHeader += "\r\n";

                byte[] baMessageHeader = new byte[strMessageHeader.Length];

                // Each character becomes one byte; every character of this header is ASCII, so the
                // byte count equals the string length.
                for(int index = 0; index< baMessageHeader.Length; index++)
                {
                    baMessageHeader[index] = (byte)strMessageHeader[index];
                }

                try
                {
                    oDataSocket.Write(baMessageHeader, (int)0, baMessageHeader.Length);
                }
                catch (System.Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread() sending Header failed");

                    // The outer catch takes this, so the run ends as a failure but still unlocks
                    // and fires the callback.
                    throw new DeviceCommunicationException(m_oDeviceCommunicator.Device, "TransmitData Exception", exc);
                }        

                int iBytesToSend = iOutBufferLength;
                int iBeginPos = 0;

                // Example: 40000 bytes go out as 16384, 16384 and 7232 bytes, with iBeginPos at 0,
                // 16384 and 32768.
                int iMaxPackageSize = 16 * 1024; // durch Netzwerkhardware (i.e. Firewalls ) maximale Paketlänge begrenzt
                                               // keine lange Behandlungsdauer in den Sockets zulassen => Verbindungsabbruch durch Windows !!
                
                int iActualPackageSize = 0;

                while (iBytesToSend > 0)
                {
                    if (iBytesToSend > iMaxPackageSize)
                        iActualPackageSize = iMaxPackageSize;
                    else
                        iActualPackageSize = iBytesToSend;

                    try
                    {
                        oDataSocket.Write(m_baSendData, (int)iBeginPos, iActualPackageSize);

                        // Flushing after every chunk pushes each piece out before the stop flag is
                        // checked.
                        oDataSocket.Flush();
                    }
                    catch (System.Exception exc)
                    {
                        System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread() sending TransmitData failed");

                        throw new DeviceCommunicationException(m_oDeviceCommunicator.Device, "TransmitData Exception", exc);
                    }

                    // Updated after each chunk so the communicator sees progress during long
                    // transfers.
                    m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;

                    iBeginPos += iActualPackageSize;
                    iBytesToSend -= iActualPackageSize;

                    // nach jedem gesendeten Subpaket prüfen, ob der Thread weiterlaufen soll
                    if (IsStopThread == true)
                    {
                        // Returning here still runs the finally block, which unlocks the socket
                        // and reports failure.
                        bSuccess = false;
                        return;
                    }
                }

                // nach dem Senden prüfen, ob der Thread weiterlaufen soll
                if (IsStopThread == true)
                {
                    bSuccess = false;
                    return;
                }

                // jetzt das Geantwortete Datenpaket lesen
                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: GetResponse()\r\n");

                // Reads into a growing buffer until the blank line that ends the header has
                // arrived or the connection ends.
                Byte[] tmpBuf = new Byte[150];
                // The buffer doubles only when full: 150, 300, 600 bytes and so on; the whole
                // received text is decoded again on each pass to look for the blank line.
                int iReceivedBytes = 0;
                int iReadBytes;

                // Any body bytes that come along with the header are handled below.
                do
                {
                    if (iReceivedBytes == tmpBuf.Length)
                        Array.Resize(ref tmpBuf, tmpBuf.Length * 2);

                    iReadBytes = oDataSocket.Read(tmpBuf, iReceivedBytes, tmpBuf.Length - iReceivedBytes);
                    if (iReadBytes > 0)
                        iReceivedBytes += iReadBytes;
                }
                while (iReadBytes > 0 && System.Text.Encoding.ASCII.GetString(tmpBuf, 0, iReceivedBytes).IndexOf("\r\n\r\n") < 0);
                // The peer closed before sending anything, so there is nothing to parse.
                if (iReceivedBytes <= 0)
                {
                    bSuccess = false;
                    return;
                }

                m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;

                // now parsing header for HTTP header and extracting the content length
                string http_protocol_returncode = "HTTP/1.1 200 OK\r\n";
                // The keyword and the status line below are matched exactly, case included.
                string http_keyword_content_length = "Content-Length: ";
                string http_header_CRLF = "\r\n";
                string http_headercontent_CRLFCRLF = "\r\n\r\n";

                int body_length = 0;

                string response_data = System.Text.Encoding.ASCII.GetString(tmpBuf, 0, iReceivedBytes);

                int indexHeader;
                int actIndexPos;

                // Any status other than exactly "HTTP/1.1 200 OK" at a line end goes to the branch
                // that only traces, leaving bSuccess false.
                indexHeader = response_data.IndexOf(http_protocol_returncode);
                if (indexHeader >= 0)
                {
                    actIndexPos = indexHeader;
                    // The search starts at the status line so an earlier match cannot be used.
                    indexHeader = response_data.IndexOf(http_keyword_content_length, actIndexPos);

                    if (indexHeader >= 0)
                    {
                        indexHeader += http_keyword_content_length.Length;

                        // Example: "Content-Length: 1234\r\n" yields the substring "1234" and
                        // body_length 1234; a value that is not a number makes Convert.ToInt32
                        // throw, and the outer catch reports failure.
                        int lastIndex = response_data.IndexOf(http_header_CRLF, indexHeader);

                        if (lastIndex >= 0)
                        {
                            // Moving the position past the Content-Length line makes the
                            // blank-line search start after it.
                            actIndexPos = lastIndex;
                            
                            string body_length_string = response_data.Substring(indexHeader, (lastIndex - indexHeader));

                            body_length = System.Convert.ToInt32(body_length_string);
                        }

                        // A Content-Length of 0 counts as failure here, traced as "Content size <=
                        // 0".
                        if (body_length > 0 && body_length < Int32.MaxValue)
                        {
                            indexHeader = response_data.IndexOf(http_headercontent_CRLFCRLF, actIndexPos);

                            if (indexHeader >= 0)
                            {
                                // ASCII decoding maps one byte to one character, so this string
                                // index is also the body's start offset in tmpBuf.
                                actIndexPos = indexHeader + http_headercontent_CRLFCRLF.Length;

                                try
                                {
                                    //------------------------------------------------------------------------------
                                    // die Speicheranforderung für das Array beim Lesezugriff dominiert derzeit klar
                                    //  Bessere Lösung würde eine AlleKommando-Array verwenden, die nur wachsen kann
                                    //-------------------------------------------------------------------------------
                                    int maxBlockLength = 65536;
                                    int copyBytesCount;
                                    int remainingBytesCount;
                                    int actRequestedChunkSize = 0;

                                    // The 64 KiB block is reused for every read; each read asks
                                    // for at most this many bytes.
                                    byte[] baChunk = new byte[maxBlockLength];
                                    System.IO.MemoryStream oReceivedBody = new System.IO.MemoryStream();

                                    try
                                    {
                                        // Example: 300 bytes received, body starting at 120,
                                        // body_length 1000 gives 180 bytes already here and 820
                                        // still to read.
                                        copyBytesCount = iReceivedBytes - actIndexPos;
                                        remainingBytesCount = body_length - copyBytesCount;

                                        // bereits mit dem Header empfangene Nutzdaten übernehmen
                                        if (copyBytesCount > 0)
                                        {
                                            oReceivedBody.Write(tmpBuf, actIndexPos, copyBytesCount);
                                        }

                                        while (remainingBytesCount > 0)
                                        {
                                            // The request never exceeds the remaining count, so no
                                            // bytes past the body are read.
                                            if (remainingBytesCount > maxBlockLength)
                                                actRequestedChunkSize = maxBlockLength;
                                            else
                                                actRequestedChunkSize = remainingBytesCount;

                                            int readBytesCount = 0;
                                            int RetryCount = 0;

                                            // Each chunk gets up to three read attempts; success
                                            // sets RetryCount to 3 and breaks, and the third
                                            // failure rethrows to the catch further down.
                                            while (RetryCount < 3)
                                            {
                                                try
                                                {
                                                    readBytesCount = oDataSocket.Read(baChunk, 0, actRequestedChunkSize);
                                                    RetryCount = 3;
                                                    break;
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread(): Inner Read retry " + RetryCount.ToString() + " with " + exc.ToString());

                                                    if (RetryCount == 2)
                                                    {
                                                        System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread(): Inner Read completely failed, Abort now");

                                                        throw exc;
                                                    }
                                                }

                                                RetryCount += 1;
                                            }

                                            m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;

                                            // A read of 0 bytes means the peer closed; the loop
                                            // ends and the length check below reports failure.
                                            if (readBytesCount == 0)
                                                break;

                                            oReceivedBody.Write(baChunk, 0, readBytesCount);

                                            copyBytesCount += readBytesCount;
                                            remainingBytesCount -= readBytesCount;

                                            // nach Teil-Empfang prüfen, ob der Thread weiterlaufen soll
                                            if (IsStopThread == true)
                                            {
                                                bSuccess = false;
                                                return;
                                            }
                                        }

                                        // Success needs exactly body_length bytes; more body bytes
                                        // arriving with the header than Content-Length states also
                                        // end as failure.
                                        if (body_length == copyBytesCount)
                                        {
                                            bSuccess = true;
                                            return;
                                        }

                                        bSuccess = false;
                                        return;
                                    }
                                    finally
                                    {
                                        // This runs on every exit from the body reading, including
                                        // stop and failure, so the callback sees whatever was
                                        // collected.
                                        m_baReceivedData = oReceivedBody.ToArray();
                                        oReceivedBody.Dispose();
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // Exceptions while reading the body stop here and are only
                                    // traced; bSuccess stays false and the finally block still
                                    // runs.
                                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Innere Read Exception:" + exc.ToString());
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
                    // Every branch that only traces leaves bSuccess false, so the callback reports
                    // failure.
                    System.Diagnostics.Trace.WriteLine("TransmitDataAsync_Thread: Kein HTTP/1.1 200 OK gefunden");
                }

            }


            catch (System.Threading.ThreadAbortException exc)
            {
                // Resetting the abort lets the thread go on into the finally block and fire the
                // callback.
                System.Threading.Thread.ResetAbort();

                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + exc.ToString() + "\r\n");

                //Abbruch wurde von aussen bedingt
                bSuccess = false;
            }

            catch (System.Exception exc)
            {
                System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + exc.ToString() + "\r\n");
                bSuccess = false;
            }

            finally
            {
                // The unlock goes through the local communicator copy and only happens if the lock
                // returned a stream.
                if (oDataSocket != null)
                {
                    oDeviceCommunicator.DataSocket_Unlock();
                    oDataSocket = null;
                }

                //------------------------------------------------------------------------------------------------------------------------
                //hier wird von der Transportschicht Signal gesendet, dass neue Daten da sind
                //bei Problemen, muss Anwender das unterbrechen und mit ClosePort eine Verbindung beenden
                try
                {
                    // Each run raises exactly one callback, chosen by the flag given to the
                    // constructor, with the final bSuccess.
                    if (m_bIsRequest)
                        RequestDataAsync_Ready(bSuccess);
                    else
                        SendDataAsync_Ready(bSuccess);
                }
                catch (System.Exception exc)
                {
                    // Exceptions from the callbacks are only traced, so the thread still ends
                    // normally.
                    System.Diagnostics.Trace.Write("TransmitDataAsync_Thread: " + exc.ToString() + "\r\n");
                }
                //------------------------------------------------------------------------------------------------------------------------
            }
        }

    }
}
