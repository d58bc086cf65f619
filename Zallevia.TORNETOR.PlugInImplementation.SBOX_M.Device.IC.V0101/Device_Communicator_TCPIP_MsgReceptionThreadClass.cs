/*
 * Keeps a TCP connection to a device's message port open on one background thread and reads framed
 * messages from it. Each message is a short text header with the /TORNETOR_MA tag and a
 * Content-Length value, followed by a body of that length. Each body is handed to the owning
 * Device_Device by raising one of its events. StartMessageReception creates and starts the thread,
 * which connects on its first pass and then reads one message per pass. StopMessageReception and
 * Dispose set the stop flag the thread checks between steps. The stop, active and error flags are
 * shared under lock(this), and the socket and stream fields are closed and nulled by both the
 * thread and StopMessageReception.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
  #region Device_Communicator_TCPIP_MsgReceptionThreadClass
  /// <summary>
  /// Runs one background thread that keeps a TCP connection to the device message port open. Each
  /// message is a header of at most 140 bytes with /TORNETOR_MA and Content-Length, followed by a body.
  /// The body is handed to the device by its leading bytes.
  /// </summary>
  internal class Device_Communicator_TCPIP_MsgReceptionThreadClass
  {
    #region Member

    /// <summary>
    /// Must be greater than zero; otherwise the thread sets the error flag and ends at once.
    /// </summary>
    protected int m_iDeviceNetwork_MessagePort;

    /// <summary>
    /// Tried first as an IP address; if it does not parse, it is passed to Connect as a host name.
    /// </summary>
    protected string m_strDeviceNetwork_Address;

    /// <summary>
    /// StartMessageReception needs it for the thread name, and the thread needs it for dispatch.
    /// Dispose sets it to null, after which the thread stops dispatching and stops raising
    /// communication errors.
    /// </summary>
    protected Device_Device m_oDevice = null;

    protected bool m_bIsDisposed = false;

    protected Thread m_oMessageReception_Thread = null;
    /// <summary>
    /// Starts as true, so IsStopThread reports a stop until StartMessageReception clears it.
    /// </summary>
    protected bool m_bStopThread = true;
    protected bool m_bMessageReceptionActive = false;
    /// <summary>
    /// Once set, IsMessageReceptionActive reports false whatever the active flag says, which ends
    /// the reception loop.
    /// </summary>
    protected bool m_bMessageReceptionError = false;
    /// <summary>
    /// Updated by the thread when the stream opens and whenever a header read returns bytes; it is
    /// not guarded by the lock.
    /// </summary>
    private DateTime m_oLastMessageTime = System.DateTime.Now;

    /// <summary>
    /// Shared with StopMessageReception, which may close it from another thread while the reception
    /// thread is blocked in a read.
    /// </summary>
    protected TcpClient m_oTCPMessageSocket = null;
    protected NetworkStream m_oMessageStream = null;
    /// <summary>
    /// The body's leading bytes select the type; UNKNOWN bodies are read completely and then
    /// ignored.
    /// </summary>
    public enum MessageType
    {
      UNKNOWN = -1,
      MLIVEDT = 0,
      MSTATUS = 1,
      MAUTOST = 2,
      MAUTODT = 3,
    }
    #endregion Member

    #region Konstruktoren / Destruktoren

    public Device_Communicator_TCPIP_MsgReceptionThreadClass(Device_Device oDevice, string strDeviceNetwork_Address, int iDeviceNetwork_MessagePort)
    {
      m_oDevice = oDevice;
      m_strDeviceNetwork_Address = strDeviceNetwork_Address;
      m_iDeviceNetwork_MessagePort = iDeviceNetwork_MessagePort;

      lock (this)
      {
        m_bMessageReceptionError = false;
        m_bMessageReceptionActive = false;
      }
    }

    ~Device_Communicator_TCPIP_MsgReceptionThreadClass()
    {
      Dispose();
    }

    #endregion Konstruktoren/Destruktoren

    #region IDisposable

    public bool IsDisposed()
    {
      return m_bIsDisposed;
    }

    /// <summary>
    /// Only sets the stop flag and drops the device. The socket is not closed and the thread is not
    /// joined, so a running thread notices at its next stop check or when a blocking read ends.
    /// </summary>
    public virtual void Dispose()
    {
      if (m_bIsDisposed)
        return;
      m_bIsDisposed = true;
      lock (this)
      {
        m_bStopThread = true;
      }
      m_oDevice = null;
    }
    #endregion IDisposable
    #region Thread

    public bool IsStopThread
    {
      get
      {
        bool bStopThread = false;
        lock (this)
        {
          bStopThread = m_bStopThread;
        }
        return bStopThread;
      }
    }

    public bool IsMessageReceptionActive
    {
      get
      {
        bool bIsMessageReceptionActive = false;
        lock (this)
        {
          // An error always wins over the active flag, so both the loop condition and the
          // body-read loop stop on error.
          if (m_bMessageReceptionError == true)
            return false;
          bIsMessageReceptionActive = m_bMessageReceptionActive;
        }
        return bIsMessageReceptionActive;
      }
    }

    public bool IsMessageReceptionError
    {
      get
      {
        bool bIsMessageReceptionError = false;
        lock (this)
        {
          bIsMessageReceptionError = m_bMessageReceptionError;
        }
        return bIsMessageReceptionError;
      }
    }

    public DateTime LastMessageTime
    {
      get
      {
        return m_oLastMessageTime;
      }
      set
      {
        m_oLastMessageTime = value;
      }
    }

    /// <summary>
    /// m_oDevice must be non-null here because its DeviceName names the thread. Flags are reset
    /// before Start so the new thread does not see a stale stop request. While an old thread has
    /// not ended, no new one is started and false is returned.
    /// </summary>
    public bool StartMessageReception()
    {
      if (m_oMessageReception_Thread != null && !StopMessageReception())
        return false;

      m_oMessageReception_Thread = new Thread(new ThreadStart(this.MessageReception_Thread));
      m_oMessageReception_Thread.Name = "Device_Communicator_TCPIP_MsgReceptionThreadClass for " + m_oDevice.DeviceName;
      m_oMessageReception_Thread.Priority = ThreadPriority.Normal;
      m_oMessageReception_Thread.IsBackground = true;

      lock (this)
      {
        m_bStopThread = false;
        m_bMessageReceptionActive = false;
        m_bMessageReceptionError = false;
      }

      m_oMessageReception_Thread.Start();

      return true;
    }

    /// <summary>
    /// Closes the socket, so a read the thread waits in ends, waits 100 ms, joins for up to 200 ms,
    /// and only then aborts. A thread that still runs closes and nulls the stream and socket itself
    /// and false is returned; else they are closed here and the error flag is cleared, so a later
    /// start begins clean.
    /// </summary>
    public bool StopMessageReception()
    {
      lock (this)
      {
        m_bMessageReceptionActive = false;
        m_bStopThread = true;
      }
      // A local copy is closed because the reception thread may set the field to null at the same
      // moment.
      TcpClient oTCPMessageSocket = m_oTCPMessageSocket;
      if (oTCPMessageSocket != null)
        oTCPMessageSocket.Close();
      // Gives the thread time to see the stop flag or the closed socket before the join.
      Thread.Sleep(100);
      if (m_oMessageReception_Thread != null)
      {
        if (m_oMessageReception_Thread.IsAlive)
        {
          if ((m_oMessageReception_Thread.IsAlive) && (!m_oMessageReception_Thread.Join(200)))
          {
            try
            {
              m_oMessageReception_Thread.Abort();
              m_oMessageReception_Thread.Join(200);
            }
            catch (Exception ex)
            {
              System.Diagnostics.Trace.WriteLine(ex.Message);
            }
          }
        }
        // Returning false here keeps the thread reference, so the next start tries to stop that
        // thread again.
        if (m_oMessageReception_Thread.IsAlive)
          return false;
        m_oMessageReception_Thread = null;
      }

      lock (this)
      {
        m_bMessageReceptionActive = false;
        m_bMessageReceptionError = false;
      }

      if (m_oMessageStream != null)
      {
        m_oMessageStream.Close();
        m_oMessageStream = null;
      }
      if (m_oTCPMessageSocket != null)
      {
        m_oTCPMessageSocket.Close();
        m_oTCPMessageSocket = null;
      }

      return true;
    }

    public void MessageReception_Thread()
    {
      try
      {

        // Reads never take more than 140 bytes, so the last bytes of the buffer stay unused.
        Byte[] lHeaderBuffer = new Byte[150];
        int iPosition = 0;
        int iBytesCount = 0;
        int iReadCount;
        int iEvalLen, iRestLen;
        // Chunk size for body reads; it is replaced by the socket's ReceiveBufferSize after each
        // new connection.
        int iReadAmount = 65536;
        int iCurReadAmount;
        // Kept across messages. It rises by one for each live-data body dropped while the device
        // is still processing, falls by five for each one delivered, and restarts at 0 after 254;
        // it is only traced.
        byte bWaitLiveDT = 0;
        String curASCString;
        int iTORNETORTagIndex, iTORNETORTag;
        String lContLenStr;
        String conFCTMAMagicStr = "/TORNETOR_MA";
        bool bIsTORNETORMessage;
        String conContentLengthMagicStr = "Content-Length: ";
        String conSepStr = "\r\n";
        String conHeadNBodySepStr = "\r\n\r\n";
        int iContentLen = 0;
        int iMXPNPORTInadr;
        IPAddress oIPAddress;
        Byte[] lDataBuffer;
        MessageType xMessageType = MessageType.UNKNOWN;
        SocketException eSocket;

        lock (this)
        {
          m_bMessageReceptionError = false;
          m_bMessageReceptionActive = false;
        }

        // A port of zero or less never reaches Connect; the finally block still clears the active
        // flag.
        iMXPNPORTInadr = Convert.ToInt32(m_iDeviceNetwork_MessagePort);
        if (iMXPNPORTInadr <= 0)
        {
          lock (this)
          {
            m_bMessageReceptionError = true;
          }
          return;
        }

        do
        {
          iPosition = 0;
          iBytesCount = 0;
          bIsTORNETORMessage = false;
          iContentLen = 0;

          // A missing stream or socket triggers a new connect at the top of the pass, both at the
          // start and after an error has closed them.
          if ((!(m_oMessageStream != null)) || (!(m_oTCPMessageSocket != null)))
          {
            if (!IsStopThread)
            {
              try
              {
                if (m_oTCPMessageSocket == null)
                {
                  System.Diagnostics.Trace.Write("MessageReception_Thread: Erstelle neuen Socket\r\n");
                  m_oTCPMessageSocket = new TcpClient();
                  oIPAddress = null;

                  try
                  {
                    oIPAddress = IPAddress.Parse(m_strDeviceNetwork_Address);
                  }
                  catch
                  {
                    System.Diagnostics.Trace.WriteLine("Not a valid IP address !");
                    oIPAddress = null;
                  }

                  if (oIPAddress != null)
                  {
                    // Connect blocks until the connection is made or fails; a failure lands in the
                    // catch below, which ends the thread.
                    m_oTCPMessageSocket.Connect(oIPAddress, iMXPNPORTInadr);
                  }
                  else
                  {
                    m_oTCPMessageSocket.Connect(m_strDeviceNetwork_Address, iMXPNPORTInadr);
                  }

                  iReadAmount = 65536;
                  iReadAmount = m_oTCPMessageSocket.ReceiveBufferSize;
                  // A read that waits longer than 20000 ms fails with an IOException instead of
                  // blocking forever.
                  m_oTCPMessageSocket.ReceiveTimeout = 20000;
                }

                if (m_oMessageStream == null && m_oTCPMessageSocket != null && !IsStopThread)
                {
                  System.Diagnostics.Trace.Write("MessageReception_Thread: Erstelle neuen Stream\r\n");
                  m_oMessageStream = m_oTCPMessageSocket.GetStream();
                  // Only a readable stream marks reception active; otherwise the active flag stays
                  // false and the loop ends after this pass.
                  if (m_oMessageStream != null && m_oMessageStream.CanRead)
                  {
                    lock (this)
                    {
                      m_bMessageReceptionActive = true;
                      m_bMessageReceptionError = false;
                    }
                    this.LastMessageTime = System.DateTime.Now;
                  }
                }
              }
              catch (ThreadAbortException ex)
              {
                // ResetAbort lets the thread go on; with active cleared, the loop condition ends
                // it after this pass.
                Thread.ResetAbort();
                lock (this)
                {
                  m_bMessageReceptionActive = false;
                }
                System.Diagnostics.Trace.WriteLine((string)ex.ExceptionState);
              }
              catch (Exception ex)
              {
                // Any connect or stream failure ends the thread with the error flag set. The
                // thread does not retry, so a new StartMessageReception is needed.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                lock (this)
                {
                  m_bMessageReceptionError = true;
                  m_bMessageReceptionActive = false;
                }
                return;
              }
            }
          }

          try
          {
            if (m_oMessageStream != null)
            {
              // The whole header must arrive within the first 140 bytes; reading goes on until
              // its end has arrived. Otherwise the bytes are logged as lacking a header end and
              // dropped.
              iBytesCount = m_oMessageStream.Read(lHeaderBuffer, 0, 140);
              // Example: a first Read of 60 bytes without the blank line leads to another Read of
              // up to 80 bytes at offset 60. Reading stops once the text holds the separator, 140
              // bytes have come in, or a Read returns zero.
              while (iBytesCount > 0 && iBytesCount < 140 && System.Text.Encoding.ASCII.GetString(lHeaderBuffer, 0, iBytesCount).IndexOf(conHeadNBodySepStr) < 0)
              {
                iReadCount = m_oMessageStream.Read(lHeaderBuffer, iBytesCount, 140 - iBytesCount);
                if (iReadCount <= 0)
                  break;
                iBytesCount = iBytesCount + iReadCount;
              }
              // If a stop was requested during the header read, the bytes are dropped and the loop
              // condition ends the thread.
              if (!IsStopThread)
              {
                if (iBytesCount > 0)
                {
                  LastMessageTime = System.DateTime.Now;

                  curASCString = System.Text.Encoding.ASCII.GetString(lHeaderBuffer, 0, iBytesCount);
                  // The tag may sit anywhere in the bytes read; any text before it is skipped.
                  iTORNETORTag = curASCString.IndexOf(conFCTMAMagicStr);
                  if (iTORNETORTag >= 0)
                  {
                    iPosition = iTORNETORTag;
                    bIsTORNETORMessage = true;

                    // Content-Length is only looked for after the /TORNETOR_MA position.
                    iTORNETORTag = curASCString.IndexOf(conContentLengthMagicStr, iPosition);
                    if (iTORNETORTag >= 0)
                    {
                      // Example: "Content-Length: 1000\r\n" gives a start just after the colon and
                      // space, the substring "1000" and a length of 1000. A value that is not a
                      // number makes Convert.ToInt32 throw, and the outer catch handles that as a
                      // connection error.
                      iTORNETORTag = iTORNETORTag + conContentLengthMagicStr.Length;
                      iTORNETORTagIndex = curASCString.IndexOf(conSepStr, iTORNETORTag);
                      if (iTORNETORTagIndex >= 0)
                      {
                        iPosition = iTORNETORTagIndex;
                        lContLenStr = curASCString.Substring(iTORNETORTag, (iTORNETORTagIndex - iTORNETORTag));
                        iContentLen = Convert.ToInt32(lContLenStr);
                      }   // Ergebnis  lContLenStr; enthält die Content-Length des TCP/IP HTTP-Headers

                      // Content-Length ist nur eine Info, suche das Header-Ende
                      if (iContentLen > 0 && iContentLen < int.MaxValue && !IsStopThread)
                      {
                        // The search starts at the CRLF ending the Content-Length line, so that
                        // CRLF plus the next one count as the header end.
                        iTORNETORTag = curASCString.IndexOf(conHeadNBodySepStr, iPosition);
                        if (iTORNETORTag >= 0)
                        {
                          iPosition = iTORNETORTag + conHeadNBodySepStr.Length;

                          // Lese Message-Payload mit der exakten Länge als Content-Length
                          try
                          {
                            // Bytes after the header end that arrived with the header read already
                            // belong to the body. Example: a header end at 100 with 140 bytes read
                            // gives iEvalLen 40 and, for a length of 1000, iRestLen 960.
                            iEvalLen = iBytesCount - iPosition;
                            iRestLen = iContentLen - iEvalLen;

                            // Puffer wächst mit den tatsächlich empfangenen Daten bis zur Content-Length
                            lDataBuffer = new Byte[(int)Math.Min((long)iContentLen, (long)Math.Max(iEvalLen, 0) + Math.Max(iReadAmount, 0))];
                            iCurReadAmount = 0;
                            if (iEvalLen > 0)
                              Array.Copy(lHeaderBuffer, iPosition, lDataBuffer, 0, iEvalLen);
                            while (iRestLen > 0)
                            {
                              if (!IsMessageReceptionActive || IsStopThread)
                                break;

                              if (iRestLen > iReadAmount)
                              {
                                iCurReadAmount = iReadAmount;
                              }
                              else
                              {
                                iCurReadAmount = iRestLen;
                              }

                              if ((long)iEvalLen + iCurReadAmount > lDataBuffer.Length)
                              {
                                // The buffer doubles, grows at least to the size needed and never
                                // goes past the Content-Length. Example: length 100000, chunk 8192
                                // and 40 bytes already held start with 8232 bytes; the first chunk
                                // that would overflow grows it to 16464.
                                Array.Resize(ref lDataBuffer, (int)Math.Min((long)iContentLen, Math.Max((long)lDataBuffer.Length * 2, (long)iEvalLen + iCurReadAmount)));
                              }

                              // Read may return fewer bytes than asked for; the loop keeps going
                              // until iRestLen reaches zero.
                              iReadCount = m_oMessageStream.Read(lDataBuffer, iEvalLen, iCurReadAmount);
                              // Zero means the peer closed the stream; the partial body is
                              // discarded.
                              if (iReadCount == 0)
                              {
                                throw new System.IO.IOException("MessageReception_Thread: Verbindung vom Gerät geschlossen");
                              }
                              iEvalLen = iEvalLen + iReadCount;
                              iRestLen = iRestLen - iReadCount;

                              // A stop request during the body closes the connection and leaves
                              // the thread method at once; the finally block clears the active
                              // flag.
                              if (IsStopThread)
                              {
                                if (m_oMessageStream != null)
                                {
                                  m_oMessageStream.Close();
                                  m_oMessageStream = null;
                                }
                                if (m_oTCPMessageSocket != null)
                                {
                                  m_oTCPMessageSocket.Close();
                                  m_oTCPMessageSocket = null;
                                }
                                return;
                              }
                            }

                            // Trims the buffer when the loop ended early, so handlers see only the
                            // bytes actually received.
                            if (iEvalLen >= 0 && iEvalLen < lDataBuffer.Length)
                              Array.Resize(ref lDataBuffer, iEvalLen);

                            // Bodies of three bytes or fewer, and bodies read while stopping or
                            // inactive, are not dispatched.
                            if (bIsTORNETORMessage && IsMessageReceptionActive && (!IsStopThread) && m_oDevice != null && lDataBuffer.Length > 3)
                            {
                              xMessageType = MessageType.UNKNOWN;
                              // The first two bytes must match fixed values and the third picks
                              // the type. Where the third byte is 65, the seventh byte tells
                              // MAUTODT from MAUTOST, and it is checked only when the body has
                              // more than six bytes.
                              if (lDataBuffer[0] == 45 && lDataBuffer[1] == 77)
                              {
                                if (lDataBuffer[2] == 76)
                                  xMessageType = MessageType.MLIVEDT;
                                else if (lDataBuffer[2] == 83)
                                  xMessageType = MessageType.MSTATUS;
                                else if (lDataBuffer[2] == 65 && lDataBuffer.Length > 6 && lDataBuffer[6] == 68)
                                  xMessageType = MessageType.MAUTODT;
                                else if (lDataBuffer[2] == 65 && lDataBuffer.Length > 6 && lDataBuffer[6] == 83)
                                  xMessageType = MessageType.MAUTOST;
                              }

                              switch (xMessageType)
                              {
                                case MessageType.MLIVEDT:
                                  {
                                    // While the device still processes earlier live data, this
                                    // body is dropped rather than queued.
                                    if (!m_oDevice.ProcessingLiveData)
                                    {
                                      m_oDevice.LiveDataReceived_Raise(this, lDataBuffer);
                                      if (bWaitLiveDT > 5)
                                      {
                                        bWaitLiveDT = (Byte)(bWaitLiveDT - 5);
                                        System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT-- : " + bWaitLiveDT.ToString());
                                      }
                                      else
                                      {
                                        bWaitLiveDT = 0;
                                      }
                                    }
                                    else
                                    {
                                      if (bWaitLiveDT < 254)
                                      {
                                        bWaitLiveDT++;
                                        System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT++ : " + bWaitLiveDT.ToString());
                                      }
                                      else
                                      {
                                        bWaitLiveDT = 0;
                                        System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: bWaitLiveDT zurücksetzen");
                                      }
                                      try
                                      {
                                      }
                                      catch
                                      {
                                        System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Exception thrown at: m_oMessageStream.WriteByte(bWaitLiveDT)");
                                      }
                                    }
                                  }
                                  break;
                                case MessageType.MSTATUS:
                                  {
                                    // Status bodies are wrapped in a message package tagged
                                    // "STATUS", and the recorded-status case uses "AUTOST". Live
                                    // and recorded data go out as raw byte arrays.
                                    m_oDevice.DeviceStatusReceived_Raise(this, new MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("STATUS", lDataBuffer)));
                                  }
                                  break;
                                case MessageType.MAUTOST:
                                  {
                                    m_oDevice.RecordStatusReceived_Raise(this, new MessagePackage_Received_EventArgs(m_oDevice, new Device_MessagePackage("AUTOST", lDataBuffer)));
                                  }
                                  break;
                                case MessageType.MAUTODT:
                                  {
                                    m_oDevice.RecordDataReceived_Raise(this, lDataBuffer);
                                  }
                                  break;
                                case MessageType.UNKNOWN:
                                default:
                                  {
                                  }
                                  break;
                              }
                            }
                          }
                          catch (Exception ex)
                          {
                            System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Innere Read Exception:" + ex.ToString());
                            // Only I/O and disposed-object failures close the connection. The
                            // active flag stays set, so the next pass reconnects, while other
                            // exceptions are logged and the connection is kept.
                            if (ex is System.IO.IOException || ex is ObjectDisposedException)
                            {
                              if (m_oMessageStream != null)
                              {
                                m_oMessageStream.Close();
                                m_oMessageStream = null;
                              }
                              if (m_oTCPMessageSocket != null)
                              {
                                m_oTCPMessageSocket.Close();
                                m_oTCPMessageSocket = null;
                              }
                            }
                          }
                        }
                        else
                        {
                          System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Kein HTTP Headerende gefunden");
                        }
                      }
                      else
                      {
                        System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Content size <= 0");
                      }
                    }
                    else
                    {
                      System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Keine Content-Länge gefunden nach TORNETOR_MA");
                    }
                  }
                  else
                  {
                    System.Diagnostics.Trace.WriteLine("MessageHandling_Thread: Kein TORNETOR_MA gefunden");
                  }
                }
                else
                {
                  // Zero bytes from the header read mean the device closed the connection. The
                  // exception goes to the outer catch, which sets the error flag and ends the
                  // loop.
                  Thread.Sleep(200);
                  throw new System.IO.IOException("MessageReception_Thread: Verbindung vom Gerät geschlossen");
                }
              }
            }
          }
          catch (ThreadAbortException ex)
          {
            // ResetAbort keeps the thread alive; with active cleared, the loop condition ends it.
            Thread.ResetAbort();
            lock (this)
            {
              m_bMessageReceptionActive = false;
            }
            System.Diagnostics.Trace.WriteLine("MessageHandling_Thread:" + (string)ex.ExceptionState);
          }
          catch (Exception ex)
          {
            bool bLocalKill = false;

            // An IOException wrapping a SocketException with one of these two error codes leaves
            // the flags and connection as they are, so the loop simply reads again.
            if (ex is System.IO.IOException)
            {
              eSocket = ((System.IO.IOException)ex).InnerException as SocketException;
              if (eSocket != null)
                if (eSocket.ErrorCode == 10060 || eSocket.ErrorCode == 10035)
                  bLocalKill = true;
            }

            if (!bLocalKill)
            {
              lock (this)
              {
                m_bMessageReceptionError = true;
                m_bMessageReceptionActive = false;
              }
              
              if (m_oMessageStream != null)
              {
                m_oMessageStream.Close();
                m_oMessageStream = null;
              }
              if (m_oTCPMessageSocket != null)
              {
                m_oTCPMessageSocket.Close();
                m_oTCPMessageSocket = null;
              }

              // A communication error is reported only when the device is online and no stop was
              // requested.
              if (m_oDevice != null && !IsStopThread && m_oDevice.DeviceOnline)
                m_oDevice.DeviceCommunicationError_Raise("MessageConnection");
            }
          }
        }
        while (this.IsMessageReceptionActive && !IsStopThread);

        // Releases the connection whenever the loop ends without an early return.
        if (m_oMessageStream != null)
        {
          m_oMessageStream.Close();
          m_oMessageStream = null;
        }
        if (m_oTCPMessageSocket != null)
        {
          m_oTCPMessageSocket.Close();
          m_oTCPMessageSocket = null;
        }
      }
      catch (ThreadAbortException ex)
      {
        Thread.ResetAbort();
        System.Diagnostics.Trace.WriteLine((string)ex.ExceptionState);
      }
      finally
      {
        // Runs on every exit, including the early returns, so IsMessageReceptionActive is false
        // once the thread is over.
        lock(this)
        {
          m_bMessageReceptionActive = false;
        }
      }
    }
    #endregion Thread
} // class Device_Communicator_TCPIP_MsgReceptionThreadClass

  #endregion Device_Communicator_TCPIP_MsgReceptionThreadClass
} // namespace
