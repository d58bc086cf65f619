/*
 * A base message package for SBOX exchanges that holds command names, version and header values
 * for both directions, a two-byte error reply and a data payload. It fills the received fields by
 * parsing a binary reply header. The constructor that takes a name and package bytes sets both
 * command names to "-M" plus the name and then parses the bytes; if the name or size does not
 * match, the fields keep their defaults. The send, request and data methods here are virtual and
 * return false or null, and the raise methods have empty bodies.
 */
using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    /// <summary>
    /// Basisklasse für das AbfrageMessage-Paket.
    /// </summary>
    public class Device_MessagePackage : ICommunicationPackage
     {
       /// <summary>
       /// Receives the six header bytes that lie between the header data and the length field; it
       /// is replaced on each matching parse.
       /// </summary>
       protected byte[] m_caEmpty = new byte[6];

       protected string m_strCommandName_Send = "";
       protected string m_strCommandName_Request = "";
       protected UInt16 m_usiVersionSend = 0;
       protected UInt16 m_usiVersionReceived  = 0;
       protected UInt16 m_usiHeaderDataSend = 0;
       protected UInt16 m_usiHeaderDataReceived = 0;
       protected byte[] m_caErrorReply = new byte[2] {0,0};
       /// <summary>
       /// Starts empty and is replaced only when a parsed length field is greater than 4, or
       /// through the Data setter.
       /// </summary>
       protected byte[] m_baData = new byte[0];


       public Device_MessagePackage(string strPackageName, byte[] baMessagePackage)
         {
             // The parsed name field is always eight characters, and "-M" takes two of them, so a
             // match is possible only when strPackageName has six characters.
             m_strCommandName_Request = "-M" + strPackageName;
             m_strCommandName_Send = "-M" + strPackageName;
             m_usiVersionSend = 0;
             m_usiVersionReceived  = 0;
             m_usiHeaderDataSend = 0;
             m_usiHeaderDataReceived = 0;
             m_caErrorReply[0] = 0;
             m_caErrorReply[1] = 0;

             // The return value is ignored, so a mismatch leaves the defaults in place. A length
             // field of Int32.MaxValue or more throws DeviceCommunicationException out of the
             // constructor.
             SetMembers_FromPackageData(baMessagePackage);
         }

        /// <summary>
        /// With empty command names, SetMembers_FromPackageData cannot match, because the name it
        /// reads always has eight characters, unless CommandName_Request is set first.
        /// </summary>
        public Device_MessagePackage()
        {
            m_strCommandName_Request = "";
            m_strCommandName_Send   = "";
            m_usiVersionSend    = 0;
            m_usiVersionReceived    = 0;
            m_usiHeaderDataSend = 0;
            m_usiHeaderDataReceived = 0;
            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;
        }

        public virtual byte[] GetSendData()
        {
            return null;
        }
        public virtual byte[] GetRequestData()
        {
            return null;
        }
      
       /// <summary>
       /// Header layout: 8-byte command name, format UInt16, version UInt16, received version
       /// UInt16, header data UInt16, 6 bytes, then a UInt32 length. That is 26 bytes, the
       /// minimum checked here.
       /// </summary>
       protected virtual bool SetMembers_FromPackageData(byte[] baPackageData)
       {
           if (baPackageData == null) 
               return false;

           int iMessageLength = baPackageData.Length;
           
           // Inputs shorter than 26 bytes return false before anything is read.
           if (iMessageLength < 26)
               return false;

           System.IO.MemoryStream oMemoryStream = null;
           System.IO.BinaryReader oBinaryReader = null;

           oMemoryStream = new System.IO.MemoryStream(baPackageData, 0, iMessageLength);
           oBinaryReader = new System.IO.BinaryReader(oMemoryStream);

           string strCommandName = string.Empty;
           // Each byte becomes one char directly (values 0 to 255), with no text encoding applied.
           for (int i = 0; i < 8; i++) 
               strCommandName = strCommandName + ((char)oBinaryReader.ReadByte());
                
           if (strCommandName == m_strCommandName_Request)
           {
               UInt32 uiVersion = 0; /* lesen und verwerfen der zwei Bytes vom SBox (Format und Version) */
               UInt32 uiHeaderData = 1;               
               uiVersion = oBinaryReader.ReadUInt16();      /* format; */
               uiHeaderData = oBinaryReader.ReadUInt16();    /* version;*/

               m_usiVersionReceived = oBinaryReader.ReadUInt16();
               m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();
               m_caEmpty = new byte[6];
               for (int i = 0; i < 6; i++) 
                   m_caEmpty[i] = oBinaryReader.ReadByte();

               // The payload size is the length field minus 4: a value of 10 reads 6 bytes. Values
               // of 4 or less leave m_baData unchanged, and ReadBytes returns fewer bytes if the
               // package is shorter than the length announces.
               UInt32 uiMessageLength = oBinaryReader.ReadUInt32();
               if (uiMessageLength > 4)
                   if (uiMessageLength < Int32.MaxValue)
                       m_baData = oBinaryReader.ReadBytes((int)uiMessageLength - 4);
                   else
                       throw new DeviceCommunicationException(null, "Fehler in bSetMembers_FromPackageData, Paketgröße überschritten", null);

               oBinaryReader.Close();
               oMemoryStream.Close();
               
               return true;
           }
           else
               return false;
       }

      
      public virtual bool SendPackage(IDevice_Communicator itfDevice_Communicator)
      {
          return false;
      }
      public virtual bool SendPackageAsync(IDevice_Communicator itfDevice_Communicator)
      {
          return false;
      }
      

      public event SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready;
      /// <summary>
      /// The TCP/IP worker thread delivers its result through this method, but the body is empty in
      /// this type, so results reach no handler unless the method is overridden.
      /// </summary>
      public virtual void SendPackageAsync_Ready_Raise(object sender, SendPackageAsync_Ready_EventArgs e)
      {
      }

      public virtual bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
      {
          return false;
      }
      public virtual bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
      {
          return false;
      }

      public event RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready;
      /// <summary>
      /// Same as SendPackageAsync_Ready_Raise, but for request results.
      /// </summary>
      public virtual void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
      {
      }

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

      public virtual UInt16 Version_Received
      {
          // Set only by a matching parse; it has no setter.
          get
          {
              return m_usiVersionReceived;
          }

      }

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

      public virtual UInt16 HeaderData_Received
      {
          get
          {
              return m_usiHeaderDataReceived;
          }
      }

      /// <summary>
      /// The setter stores the caller's array as it is, with no length check, replacing the
      /// two-byte default.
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

      public virtual byte[] Data
      {
          // Returns the internal array itself, so changes made through it by callers alter this
          // package's payload.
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
