/*
 * Runs one HTTP POST exchange with an SBOX device on a background thread and reports the outcome
 * through the communication package's ready callbacks. The constructor stores the communicator,
 * the package, the payload and a flag that chooses between request and send reporting.
 * StartTransmitDataThread launches TransmitDataAsync_Thread. StopTransmitDataThread sets a shared
 * stop flag and, if the thread lingers, aborts it. The worker takes the communicator's
 * HttpWebRequest through HttpWebRequest_Lock, writes the payload in chunks, reads the response
 * into m_baReceivedData and releases the lock, reporting true only after a 200 OK response has
 * been read to its end.
 */
using System;
using System.Diagnostics;
using System.Threading;

using System.IO;
using System.Net;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    public class Device_Communicator_TCPIP_TransmitDataThreadClass
    {
        /// <summary>
        /// Chooses the reporting path: true sends results to RequestPackageAsync_Ready_Raise, false
        /// to SendPackageAsync_Ready_Raise.
        /// </summary>
        bool m_bIsRequest = false;

        private Device_Communicator_TCPIP m_oDeviceCommunicator = null;
        private byte[] m_baSendData = null;
        /// <summary>
        /// Filled from the response body and handed to whichever ready callback fires; when a stop
        /// interrupts reading it holds the partial data, and it stays null if no body was read.
        /// </summary>
        private byte[] m_baReceivedData = null;
        /// <summary>
        /// Polled by the worker between chunks. It starts out true and is cleared only by
        /// StartTransmitDataThread, just before the thread starts.
        /// </summary>
        private bool m_bStopThread = true;
        protected System.Threading.Thread m_oTransmitDataAsync_Thread = null;
        protected ICommunicationPackage m_itfCommunicationPackage = null;


        /// <summary>
        /// Null communicator, package or payload throws ArgumentNullException. An empty payload is
        /// accepted here, but the worker then reports failure without sending anything.
        /// </summary>
        public Device_Communicator_TCPIP_TransmitDataThreadClass(Device_Communicator_TCPIP oDeviceCommunicator, ICommunicationPackage itfCommunicationPackage,byte[] baSendData,  bool bIsRequest)
        {
           if (oDeviceCommunicator == null) throw new System.ArgumentNullException("Device_Communicator oDeviceCommunicator", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");
           if (itfCommunicationPackage == null) throw new System.ArgumentNullException("ICommunicationPackage itfCommunicationPackage", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");
           if (baSendData == null) throw new System.ArgumentNullException("byte[] baSendData", "Device_Communicator_TCPIP_TransmitDataThreadClass(): Contructor was called with null reference");

           m_oDeviceCommunicator = oDeviceCommunicator;
           m_itfCommunicationPackage = itfCommunicationPackage;
           m_baSendData = baSendData;
           m_bIsRequest = bIsRequest;

           m_bStopThread = true;
        }

        /// <summary>
        /// A previous worker is stopped first. The flag is cleared before Start so the new thread
        /// does not see the stop request left by the constructor or an earlier stop. Always returns
        /// true.
        /// </summary>
        public bool StartTransmitDataThread()
        {
            if (m_oTransmitDataAsync_Thread != null)
            {
                Trace.Write("Abbruch, da noch ein Thread läuft");
                StopTransmitDataThread();
            }

            m_oTransmitDataAsync_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.TransmitDataAsync_Thread));
            m_oTransmitDataAsync_Thread.Name = "TransmitDataAsync_Thread for " + m_oDeviceCommunicator.Device.DeviceName;
            // Background thread, so it does not keep the process alive on exit.
            m_oTransmitDataAsync_Thread.IsBackground = true;

            m_bStopThread = false;
            m_oTransmitDataAsync_Thread.Start();

            return true;
        }

        /// <summary>
        /// Escalates step by step: it sets the flag, waits 100 ms, waits 200 ms more, joins for up
        /// to 200 ms, and only then calls Abort followed by another join of up to 200 ms, which is
        /// about 700 ms at worst. An exception from Abort is only traced, the thread reference is
        /// cleared in every case, and the method always returns true.
        /// </summary>
        public bool StopTransmitDataThread()
        {
            m_bStopThread = true;

            if (m_oTransmitDataAsync_Thread != null)
            {
                System.Threading.Thread.Sleep(100);
                if (m_oTransmitDataAsync_Thread.IsAlive)
                {
                    System.Threading.Thread.Sleep(200);
                    if (m_oTransmitDataAsync_Thread.IsAlive)
                    {
                        if (!m_oTransmitDataAsync_Thread.Join(200))
                        {
                            try
                            {
                                m_oTransmitDataAsync_Thread.Abort();
                                m_oTransmitDataAsync_Thread.Join(200);
                            }
                            catch (System.Exception e1)
                            {
                                Trace.WriteLine(e1.Message);
                            }
                        }
                    }
                }
                m_oTransmitDataAsync_Thread = null;
            }

            return true;
        }

        /// <summary>
        /// Wraps the result and m_baReceivedData into event args and passes them to the package
        /// with the communicator as sender. A ThreadAbortException raised during the callback is
        /// reset, so the worker can still run its cleanup.
        /// </summary>
        protected void SendDataAsync_Ready(bool iSuccess)
        {
            try
            {
                SendPackageAsync_Ready_EventArgs eArg = new SendPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);
                m_itfCommunicationPackage.SendPackageAsync_Ready_Raise(m_oDeviceCommunicator, eArg);
            }
            catch (System.Threading.ThreadAbortException eabort)
            {
                Thread.ResetAbort();
                System.Diagnostics.Trace.WriteLine(eabort.ExceptionState);
            }
        }
        /// <summary>
        /// Same as SendDataAsync_Ready, but for the request path and its event args type.
        /// </summary>
        protected void RequestDataAsync_Ready(bool iSuccess)
        {
              try
              {
                  RequestPackageAsync_Ready_EventArgs eArg = new RequestPackageAsync_Ready_EventArgs(iSuccess, m_baReceivedData);
                  m_itfCommunicationPackage.RequestPackageAsync_Ready_Raise(m_oDeviceCommunicator, eArg);
              }
              catch (System.Threading.ThreadAbortException eabort)
              {
                  Thread.ResetAbort();
                  System.Diagnostics.Trace.WriteLine(eabort.ExceptionState);
              }
        }

        /// <summary>
        /// Every early return releases the lock before raising failure and sets the local request
        /// to null, so the finally block does not unlock a second time.
        /// </summary>
        public void TransmitDataAsync_Thread()
        {
            try 
            {
                Stream RequestStream = null;
                Stream ResponseStream = null;
                HttpWebResponse Response = null;
                bool iSuccess = false;
                HttpWebRequest myHttpWebRequest = null;
               
                try
                {
                   // Only a trace hint; the request is obtained by HttpWebRequest_Lock below.
                   if (m_oDeviceCommunicator.IsHttpWebRequest_Locked())
                        Trace.Write("TransmitDataAsync_Thread: HttpWebRequest is Locked , we will have to wait then...\r\n");

                  // The request obtained here must be released with HttpWebRequest_Unlock. A null
                  // result is reported as failure before anything is sent.
                  myHttpWebRequest = m_oDeviceCommunicator.HttpWebRequest_Lock();
                  if (myHttpWebRequest == null)
                  {
                      if (m_bIsRequest)
                          RequestDataAsync_Ready(false);
                      else
                          SendDataAsync_Ready(false);
                      return;
                  }

                   // An empty payload is reported as failure, and the lock is released first.
                   int iSendDataCount = m_baSendData.GetLength(0);
                   if (iSendDataCount <= 0)
                   {
                       if (myHttpWebRequest != null)
                       {
                           m_oDeviceCommunicator.HttpWebRequest_Unlock();
                           myHttpWebRequest = null;
                       }
                       if (m_bIsRequest)
                           RequestDataAsync_Ready(false);
                       else
                           SendDataAsync_Ready(false);
                       return;
                   }

                   Trace.Write("TransmitDataAsync_Thread: Start der Funktion. Datenaustausch mit SBO..-M:" + m_oDeviceCommunicator.Device.DeviceName + ":" + m_oDeviceCommunicator.Device.DeviceNetwork_DataPort.ToString() + "\r\n");

                   myHttpWebRequest.Method = "POST";
                   myHttpWebRequest.ContentType = "application/octet-stream";
                   // ContentLength has to be set before GetRequestStream is called, and it must
                   // match the bytes written below.
                   myHttpWebRequest.ContentLength = iSendDataCount;

                   Trace.Write("TransmitDataAsync_Thread: GetRequestStream()\r\n");
                   RequestStream = myHttpWebRequest.GetRequestStream();
                   if (RequestStream == null)
                   {
                       if (myHttpWebRequest != null)
                       {
                           m_oDeviceCommunicator.HttpWebRequest_Unlock();
                           myHttpWebRequest = null;
                       }

                       if (m_bIsRequest)
                           RequestDataAsync_Ready(false);
                       else
                           SendDataAsync_Ready(false);

                       return;
                   }

                   Trace.Write("TransmitDataAsync_Thread: Write() Data with " + iSendDataCount.ToString() + "Bytes\r\n");
                   int iCount = iSendDataCount;
                   int iIndex = 0;
                   // 2<<13 is 16384 bytes per write. For example, 40000 bytes go out as 16384,
                   // then 16384, then 7232.
                   int MaxPortionSize = 2<<13;
                   int PercentCount = 0;

                   while (iCount > 0)
                   {
                       if (iCount > MaxPortionSize)
                           PercentCount = MaxPortionSize;
                       else
                           PercentCount = iCount;
                       RequestStream.Write(m_baSendData, iIndex, PercentCount);
                       // Each chunk refreshes the communicator's LastCommunicationTime.
                       m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;
                       iIndex  += PercentCount;
                       iCount  -= PercentCount;
                       // Stop is checked after each chunk, so the rest of the payload is not sent.
                       // The stream is closed and the lock released before the failure callback.
                       if (m_bStopThread)
                       {
                           RequestStream.Close();
                           if (myHttpWebRequest != null)
                           {
                               m_oDeviceCommunicator.HttpWebRequest_Unlock();
                               myHttpWebRequest = null;
                           }
                           if (m_bIsRequest)
                               RequestDataAsync_Ready(false);
                           else
                               SendDataAsync_Ready(false);
                           return;
                       }
                   }
                   RequestStream.Close();

                   // A stop that arrives after the last chunk still keeps the worker from waiting
                   // for the response.
                   if (m_bStopThread)
                   {
                       if (myHttpWebRequest != null)
                       {
                           m_oDeviceCommunicator.HttpWebRequest_Unlock();
                           myHttpWebRequest = null;
                       }
                       if (m_bIsRequest)
                           RequestDataAsync_Ready(false);
                       else
                           SendDataAsync_Ready(false);
                       return;
                   }

                   Trace.Write("TransmitDataAsync_Thread: GetResponse()\r\n");
                   // GetResponse throws WebException for HTTP error statuses and network faults;
                   // such exceptions end up in the general catch below.
                   Response = (HttpWebResponse)myHttpWebRequest.GetResponse();
                   if (Response == null)
                   {
                       if (myHttpWebRequest != null)
                       {
                           m_oDeviceCommunicator.HttpWebRequest_Unlock();
                           myHttpWebRequest = null;
                       }

                       if (m_bIsRequest)
                           RequestDataAsync_Ready(false);
                       else
                           SendDataAsync_Ready(false);
                       return;
                   }
                   m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;

                   // Only 200 OK counts as success. Any other status falls through to the error
                   // path after this block.
                   if (Response.StatusCode == HttpStatusCode.OK)
                   {
                       long iReceivedDataCount = Response.ContentLength;
                       Trace.Write("TransmitDataAsync_Thread: Response Received with " + iReceivedDataCount.ToString() + " Bytes. Reading and decoding starts now...\r\n");
                       ResponseStream = Response.GetResponseStream();

                       if (ResponseStream == null)
                       {
                           Response.Close();
                           if (myHttpWebRequest != null)
                           {
                               m_oDeviceCommunicator.HttpWebRequest_Unlock();
                               myHttpWebRequest = null;
                           }

                           if (m_bIsRequest)
                               RequestDataAsync_Ready(false);
                           else
                               SendDataAsync_Ready(false);
                           return;
                       }

                       long iReceiveCount = iReceivedDataCount;
                       int iReceiveIndex = 0;
                       // 2<<15 is 65536: the size of the reused buffer and the largest single
                       // read.
                       int MaxReceivePortionSize = 2 << 15;
                       int ReceivePortionCount = 0;
                       int ReceivedCurrentCount = 0;
                       byte[] baReceiveBuffer = new byte[MaxReceivePortionSize];
                       MemoryStream oReceivedData = new MemoryStream();

                       // Runs until the stated length is used up, or, when the length is negative,
                       // until a read returns 0. For example, a stated length of 100000 reads at
                       // most 65536 bytes, then 34464.
                       while (iReceivedDataCount < 0 || iReceiveCount > 0)
                       {
                           if (iReceivedDataCount < 0 || iReceiveCount > MaxReceivePortionSize)
                               ReceivePortionCount = MaxReceivePortionSize;
                           else
                               ReceivePortionCount = (int)iReceiveCount;
                           ReceivedCurrentCount = ResponseStream.Read(baReceiveBuffer, 0, ReceivePortionCount);
                           m_oDeviceCommunicator.LastCommunicationTime = System.DateTime.Now;

                           // A read of 0 means the stream has ended. With an unknown length this
                           // is the normal end; with a stated length it means fewer bytes came
                           // than announced, and the shorter data is reported as a failure.
                           if (ReceivedCurrentCount == 0) // es kommen weniger Daten als in IReceivedDataCount angegeben
                           {
                               if (iReceivedDataCount >= 0)
                                   throw new IOException("Response ended before the stated content length was read");
                               break;
                           }

                           oReceivedData.Write(baReceiveBuffer, 0, ReceivedCurrentCount);
                           iReceiveIndex += ReceivedCurrentCount;
                           iReceiveCount -= ReceivedCurrentCount;

                           // A stop while reading keeps the bytes received so far in
                           // m_baReceivedData but still reports failure.
                           if (m_bStopThread)
                           {
                               m_baReceivedData = oReceivedData.ToArray();
                               ResponseStream.Close();
                               Response.Close();

                               if (myHttpWebRequest != null)
                               {
                                   m_oDeviceCommunicator.HttpWebRequest_Unlock();
                                   myHttpWebRequest = null;
                               }

                               if (m_bIsRequest)
                                   RequestDataAsync_Ready(false);
                               else
                                   SendDataAsync_Ready(false);
                               return;
                           }
                       }

                       m_baReceivedData = oReceivedData.ToArray();
                       Trace.Write("TransmitDataAsync_Thread: Response read with " + iReceiveIndex.ToString() + "Bytes of Data \r\n");

                       ResponseStream.Close();
                       Response.Close();

                       // Released before the callback, so the request is free while the callback
                       // runs.
                       if (myHttpWebRequest != null)
                       {
                           m_oDeviceCommunicator.HttpWebRequest_Unlock();
                           myHttpWebRequest = null;
                       }

                       // Set before the callback, so an exception thrown from the callback does
                       // not make the catch blocks report failure a second time.
                       iSuccess = true;
                      
                       if (m_bIsRequest)
                           RequestDataAsync_Ready(true);
                      else
                           SendDataAsync_Ready(true);
                       return;
                   }

                   // Reached only for a non-200 status that GetResponse returned without throwing.
                   // The lock is still held here and is released by the finally block, after the
                   // failure callback.
                   Trace.Write("TransmitDataAsync_Thread: HTTP Errorcode received !\r\n");
                   if (ResponseStream != null)  ResponseStream.Close();
                   Response.Close();

                   if (!iSuccess)
                   {
                       if (m_bIsRequest)
                           RequestDataAsync_Ready(false);
                       else
                           SendDataAsync_Ready(false);
                   }
                   return;

                }  //try...
                catch (System.Threading.ThreadAbortException eabort)
                {
                    // Cancels the abort from StopTransmitDataThread so that cleanup and the
                    // failure report can run. Any stream or response opened so far is closed.
                    Thread.ResetAbort();
                    Trace.Write("TransmitDataAsync_Thread: " + eabort.ToString() + "\r\n");
                    if (RequestStream != null)  RequestStream.Close();
                    if (ResponseStream != null)  ResponseStream.Close();
                    if (Response != null)  Response.Close();

                    if (!iSuccess)
                    {
                        if (m_bIsRequest)
                            RequestDataAsync_Ready(false);
                        else
                            SendDataAsync_Ready(false);
                    }
                    return;
                }
                catch (System.Exception ex )
                {
                    // Any other exception, including WebException and the short-read IOException,
                    // is traced and reported as failure unless success was already reported.
                    Trace.Write("TransmitDataAsync_Thread: " + ex.ToString() + "\r\n");
                    if (RequestStream != null)   RequestStream.Close();
                    if (ResponseStream != null)   ResponseStream.Close();
                    if (Response != null)   Response.Close();

                    if (!iSuccess)
                    {
                        if (m_bIsRequest)
                            RequestDataAsync_Ready(false);
                        else
                            SendDataAsync_Ready(false);
                    }
                    return;
                }
                finally
                {
                    // Releases the lock on every path that still holds it; paths that already
                    // unlocked have set the local to null.
                    if (myHttpWebRequest != null)
                    {
                        m_oDeviceCommunicator.HttpWebRequest_Unlock();
                        myHttpWebRequest = null;
                    }
                }

            }
            catch (System.Threading.ThreadAbortException eabort)
            {
                // Catches an abort that lands outside the inner handlers, for example during the
                // inner catch or finally, and resets it so the thread ends normally.
                Thread.ResetAbort();
                System.Diagnostics.Trace.WriteLine(eabort.ExceptionState);
                return;
            }


        }

    }
}
