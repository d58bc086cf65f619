using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{

    /// <summary>
    /// Klasse für "DeviceManager_DataPackage_File" V0100-0102
    /// </summary>
    public class DeviceManager_DataPackage_File : DeviceManager_DataPackage
    {

        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFilePathType
        /// </summary>
        protected int m_iDeviceFilePathType;
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFile
        /// </summary>
        protected string m_strDeviceFile;
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFileFileFlag
        /// </summary>
        protected int m_iDeviceFileFileFlag;
        /// <summary>
        /// Protokolldefinition: Datentyp für FileFlag_CheckDate
        /// </summary>
        protected DateTime m_oFileFlag_CheckDate;
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFileFileOperation
        /// </summary>
        protected int m_iDeviceFileFileOperation;

        /// <summary>
        /// Protokolldefinition: Datentyp für LocalFile
        /// </summary>
        protected FileInfo m_oLocalFile;
        /// <summary>
        /// Protokolldefinition: Datentyp für LocalFile_FileMode
        /// </summary>
        protected FileMode m_eLocalFile_FileMode;


       /// <summary>
       /// Protokolldefinition: Datentyp für DeviceFilePathType
       /// </summary>
       public int DeviceFilePathType
       {
           get { return this.m_iDeviceFilePathType; }
           set { this.m_iDeviceFilePathType = value; }
       }
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFile
        /// </summary>
        public string DeviceFile
        {
            get { return this.m_strDeviceFile; }
            set { this.m_strDeviceFile = value; }
        }
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFileFileFlag
        /// </summary>
        public int DeviceFileFileFlag
        {
            get { return this.m_iDeviceFileFileFlag; }
            set { this.m_iDeviceFileFileFlag = value; }
        }
        /// <summary>
        /// Protokolldefinition: Datentyp für FileFlag_CheckDate
        /// </summary>
        public DateTime FileFlag_CheckDate
        {
            get { return this.m_oFileFlag_CheckDate; }
            set { this.m_oFileFlag_CheckDate = value; }
        }
        /// <summary>
        /// Protokolldefinition: Datentyp für DeviceFileFileOperation
        /// </summary>
        public int DeviceFileFileOperation
        {
            get { return this.m_iDeviceFileFileOperation; }
            set { this.m_iDeviceFileFileOperation = value; }
        }

        /// <summary>
        /// Protokolldefinition: Datentyp für LocalFile
        /// </summary>
        public FileInfo LocalFile
        {
            get { return this.m_oLocalFile; }
            set { this.m_oLocalFile = value; }
        }
        /// <summary>
        /// Protokolldefinition: Datentyp für LocalFile_FileMode
        /// </summary>
        public FileMode LocalFile_FileMode
        {
            // Open selects reading the local file for sending. Append, Create and CreateNew select
            // writing received data to it.
            get { return this.m_eLocalFile_FileMode; }
            set { this.m_eLocalFile_FileMode = value; }
        }


        /// <summary>
        /// destructor / finalizer
        /// </summary>
        ~DeviceManager_DataPackage_File()
        {
            Dispose();
        }


       /// <summary>
       /// Senden: Erzeuge das zu übertragene DeviceManager_DataPackage_File_Send
       /// </summary>
       /// <returns>generiertes Byte-Array, ansonsten null</returns>
       public override byte[] GetSendData()
        {
          FileInfo           localFile;
          FileStream         oFileStream;


            // Open marks an upload, and the local file is read into m_baData. In any other mode,
            // the data already held in m_baData is sent unchanged.
            if(this.m_eLocalFile_FileMode == FileMode.Open)
            {
                /// Daten des Dokuments einlesen
                if(this.m_oLocalFile == null)
                    return(null);
                /// Prüfe Vorhandesein des Dokuments
                localFile = new FileInfo(this.m_oLocalFile.FullName);
                if(localFile.Exists == false)
                    return(null);
                /// Öffne Dokument zum Einlesen
                oFileStream = null;
                try
                {
                oFileStream = localFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                    if(oFileStream.CanRead == false)
                    {
                        oFileStream.Close();
                        oFileStream = null;
                        return(null);
                    }
                }
                catch
                {
                    return(null);
                } // try
                /// Lese Dokument in byteArray ein
                try
                {
                    this.m_baData = new byte[oFileStream.Length];
                    // A single Read may return fewer bytes than asked for. A short read is treated
                    // as a failure and leaves m_baData empty.
                    if(oFileStream.Length != oFileStream.Read(this.m_baData, 0, (int)oFileStream.Length))
                    {
                        this.m_baData = new byte[0];
                        oFileStream.Close();
                        oFileStream = null;
                        return(null);
                    }
                    oFileStream.Close();
                    oFileStream = null;
                }
                catch
                {
                    this.m_baData = new byte[0];
                    oFileStream.Close();
                    return(null);
                } // try
            } // if

       byte[]                buffer;
       UInt32                bufferLenght;

       byte[]                deviceFileByteArray;
       MemoryStream          memoryStream;
       BinaryWriter          binaryWriter;


            // m_strDeviceFile must be set. Characters outside ASCII are encoded as '?'. An empty
            // device path produces no packet.
            deviceFileByteArray = Encoding.ASCII.GetBytes(this.m_strDeviceFile.ToCharArray());
            if(deviceFileByteArray.Length == 0)
                return(null);
            // This length covers the whole packet, header included: 26 header bytes, 16 for the
            // three fields and the path length, then the path, 4 for the data length, the data and
            // a 4-byte checksum. A 10-byte path with 100 data bytes gives 50 + 10 + 100 = 160.
            bufferLenght = (uint)(8 +2 +2 +2 +2 +6 +4 + 4 + 4 + 4 + 4 + deviceFileByteArray.Length + 4 + this.m_baData.Length + 4);
            buffer = new byte[bufferLenght];
            memoryStream = null;
            binaryWriter = null;
            // The stream wraps the fixed buffer and cannot grow, so the writes below must match
            // the length sum exactly. Writing more than was counted throws. Writing less, for
            // example if m_caEmpty is not 6 bytes, shifts the later fields and leaves zero bytes
            // at the end.
            memoryStream = new MemoryStream(buffer, 0, buffer.Length);
            binaryWriter = new BinaryWriter(memoryStream);
            // Name schreiben
            for(int i=0; i<8; i++)
                if(m_strCommandName_Send.Length > i)
                    binaryWriter.Write(((byte)m_strCommandName_Send[i]));
                else
                     binaryWriter.Write((byte)'_');
            // Reserve schreiben
            binaryWriter.Write((UInt16)0);
            binaryWriter.Write((UInt16)1);
            // Version, HeaderData, Reserve schreiben
            binaryWriter.Write(this.m_usiVersionSend);
            binaryWriter.Write(this.m_usiHeaderDataSend);
            binaryWriter.Write(this.m_caEmpty);
            // Message-Länge schreiben
            binaryWriter.Write(bufferLenght);

            // Paketdaten schreiben
            binaryWriter.Write((UInt32)this.m_iDeviceFilePathType);
            binaryWriter.Write((UInt32)this.m_iDeviceFileFileFlag);
            binaryWriter.Write((UInt32)this.m_iDeviceFileFileOperation);
            // Länge des Gerätepfades
            binaryWriter.Write((UInt32)deviceFileByteArray.Length);
            // Gerätepfad
            binaryWriter.Write(deviceFileByteArray);
            // Länge der Lokaldateidaten
            binaryWriter.Write((UInt32)this.m_baData.Length);
            // Lokaldateidaten
            binaryWriter.Write(this.m_baData);
            // Prüfsumme schreiben, word0
            binaryWriter.Write((UInt32)0);

            // speicher wieder freigeben
            binaryWriter.Close();
            memoryStream.Close();

           return(buffer);

       } // get_Send




       /// <summary>
       /// Anforderung: Erzeuge das zu übertragene DeviceManager_DataPackage_File_Request
       /// </summary>
       /// <returns>generiertes Byte-Array, ansonsten null</returns>
       public override byte[] GetRequestData()
       {
       byte[]                buffer;
       UInt32                bufferLenght;

       byte[]                deviceFileByteArray;
       MemoryStream          memoryStream;
       BinaryWriter          binaryWriter;


            deviceFileByteArray = Encoding.ASCII.GetBytes(this.m_strDeviceFile.ToCharArray());
            if(deviceFileByteArray.Length == 0)
                return(null);
            // Unlike the send packet, this length field counts only the body after the 26-byte
            // header: three 4-byte fields, the path length, the path, the data length and the
            // checksum. For a 10-byte path that is 24 + 10 = 34, and the buffer adds 18 + 8 = 26
            // header bytes, giving 60.
            bufferLenght = (uint)(4 + 4 + 4 + 4 + deviceFileByteArray.Length + 4 +4);
            buffer = new byte[bufferLenght +18 +8];
            memoryStream = null;
            binaryWriter = null;
            memoryStream = new MemoryStream(buffer, 0, buffer.Length);
            binaryWriter = new BinaryWriter(memoryStream);
            // Name schreiben
            for(int i=0; i<8; i++)
                if(m_strCommandName_Request.Length > i)
                    binaryWriter.Write(((byte)m_strCommandName_Request[i]));
                else
                     binaryWriter.Write((byte)'_');
            // Reserve schreiben
            binaryWriter.Write((UInt16)0);
            binaryWriter.Write((UInt16)1);
            // Version, HeaderData, Reserve schreiben
            binaryWriter.Write(this.m_usiVersionSend);
            binaryWriter.Write(this.m_usiHeaderDataSend);
            binaryWriter.Write(this.m_caEmpty);
            // Message-Länge schreiben
            binaryWriter.Write(bufferLenght);

            // Paketdaten schreiben
            binaryWriter.Write(this.m_iDeviceFilePathType);
            binaryWriter.Write(this.m_iDeviceFileFileFlag);
            binaryWriter.Write(this.m_iDeviceFileFileOperation);
            // Länge des Gerätepfades
            binaryWriter.Write(deviceFileByteArray.Length);
            // Gerätepfad
            binaryWriter.Write(deviceFileByteArray);
            // Länge der Lokaldateidaten
            binaryWriter.Write(0);
            // Prüfsumme schreiben, word0
            binaryWriter.Write((UInt32)0);

            // speicher wieder freigeben
            binaryWriter.Close();
            memoryStream.Close();

           return(buffer);

        } // GetRequestData


         /// <summary>
         /// Reply-Daten auswerten und Tabelle generieren
         /// </summary>
         /// <param name="baReceivedData">empfangene Reply-Daten</param>
         /// <returns>true falls OK, ansonsten false</returns>
         public override bool SetData_FromResponse(byte[] baReceivedData)
         {
            if(baReceivedData == null)
                return(false);
            if(baReceivedData.Length < 2)
                return(false);

            /// Falls m_iErrorInfo ungleich 0 ist dann wird nur die Fehlernummer geliefert
            /// also nur 2 Byte statt der gesamten Reply-DatenInformation
            if(baReceivedData.Length == 2)
            {
                // The two bytes are kept in m_caErrorReply, and only 0,0 counts as success.
                m_caErrorReply = new byte[2];
                baReceivedData.CopyTo(m_caErrorReply, 0);

                if(baReceivedData[0]==0 && baReceivedData[1]==0)
                    return(true); // reply-OK
                else
                    return(false);	// reply-Fehler
            }
            else
            {
                // Coding-Fehler vermeiden
                m_caErrorReply = new byte[2];
                m_caErrorReply[0] = 0;
                m_caErrorReply[1] = 0;
            }
            // Fehlernummer ErrorInfo auswerten
            // Falls m_iErrorInfo gleich 0 ist dann Quell-Daten auswerten




            //----------------- Auswertung der empfangenen Daten ---------------------------
            if(baReceivedData.Length <= 8+2+2+2+2+6)
                return(false);
            // Reply und Request liegen im gleichen Byte-Array
            // daher wird nur das ReplyArray überprüft

            MemoryStream        memoryStream;
            BinaryReader        binaryReader;
            
            memoryStream = new MemoryStream(baReceivedData, 0, baReceivedData.Length);
            binaryReader = new BinaryReader(memoryStream);

            // lese COMMAND-Name
            string strRcvSign = "";
            for(int i=0; i<8; i++)
                strRcvSign = strRcvSign + ((char)binaryReader.ReadByte());
            // Prüfe auf korrektes COMMAND
            if(strRcvSign != m_strCommandName_Request)
            {
                binaryReader.Close();
                memoryStream.Close();
                return(false);
            }

            // ignoriere die redundante Destination/Source-Foot
            binaryReader.ReadInt16();
            binaryReader.ReadInt16();

            // lese Version, HeaderData, reserve
            m_usiVersionReceived = binaryReader.ReadUInt16();
            m_usiHeaderDataReceived = binaryReader.ReadUInt16();
            m_caEmpty = new byte[6];
            for(int i=0; i<6; i++)
                m_caEmpty[i] = binaryReader.ReadByte();

            // lese Message-Länge
            uint uiMessageLength = binaryReader.ReadUInt32();





            // Paketdaten lesen
            if(uiMessageLength >= 4 +4 +4 +4 +4)
            {
                m_iDeviceFilePathType = binaryReader.ReadInt32();

                m_iDeviceFileFileFlag   = binaryReader.ReadInt32();
                m_iDeviceFileFileOperation    = binaryReader.ReadInt32();

                // Länge des Gerätepfades
                int iDeviceFileLenght = binaryReader.ReadInt32();
                // Gerätepfad
                byte[] baDummyBuffer = binaryReader.ReadBytes(iDeviceFileLenght);
                // ReadBytes returns fewer bytes when the reply ends early. In that case, or when
                // the length is 0, m_strDeviceFile keeps its old value.
                if(baDummyBuffer.Length >= iDeviceFileLenght)
                {
                    if(iDeviceFileLenght > 0)
                    {
                        m_strDeviceFile = "";
                        bool bOK = false;
                        // The path ends at the first zero byte. Every other byte becomes the char
                        // with the same code.
                        for(int i=0; i<baDummyBuffer.Length && !bOK; i++)
                        {
                            if(baDummyBuffer[i] != 0)
                                m_strDeviceFile = m_strDeviceFile + ((char)baDummyBuffer[i]);
                            else
                                bOK = true;
                        } // for
                    } // if(0)
                } // if(lenght)

                // Länge der Lokaldatei
                int iLocalFileLength = binaryReader.ReadInt32();
                // Lokaldateidaten
                m_baData = binaryReader.ReadBytes(iLocalFileLength);




            } // if(weiter)

            // speicher wieder freigeben
            binaryReader.Close();
            memoryStream.Close();



          // Only these modes write the reply data to disk. Open and the remaining modes leave the
          // local file untouched.
          if(this.m_eLocalFile_FileMode == FileMode.Append || this.m_eLocalFile_FileMode == FileMode.Create || this.m_eLocalFile_FileMode == FileMode.CreateNew)
          {
          FileStream         oFileStream;
          FileInfo           localFile;

            /// Daten in Lokal-Datei schreiben
            if(this.m_oLocalFile == null)
                return(false);
            try
            {
                /// Prüfe Vorhandesein des Dokuments
                localFile = new FileInfo(this.m_oLocalFile.FullName);
                // With CreateNew, an existing file is kept as it is and the reply still counts as
                // successful.
                if(localFile.Exists == true && this.m_eLocalFile_FileMode == FileMode.CreateNew)
                    return(true);
                /// Öffne Dokument zum Schreiben
                oFileStream = localFile.Open(this.m_eLocalFile_FileMode, FileAccess.Write);
                if(oFileStream.CanWrite == false)
                {
                    return(false);
                }
                /// Schreibe Daten
                oFileStream.Write(this.m_baData, 0, this.m_baData.Length);
                oFileStream.Flush();
                oFileStream.Close();
                oFileStream = null;
            }
           catch (System.Exception oException)
            {
                // Any failure while writing is traced and reported as false. The fields parsed
                // above stay set.
                Trace.WriteLine(oException.ToString());
                return(false);
            } // try  
            } // if




            return(true);



         } // SetData_FromResponse



        /// <summary>
        /// Daten anfordern und auswerten
        /// </summary>
        /// <param name="itfDevice_Communicator"></param>
        /// <returns>true falls OK, sonst false</returns>
        public override bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            // Fehler vorinitialisieren
            m_caErrorReply[0] = 1;
            m_caErrorReply[1] = 0;

           // m_caErrorReply must already hold at least 2 bytes. The preset 1,0 remains when there
           // is no communicator or no reply, so callers see an error state. It is cleared only
           // once a reply has arrived.
           if(itfDevice_Communicator == null)
                return(false);
            /// Kommando ausführen und antworten
            /// ggf. werden hier die Reply-Daten ausgelesen und bearbeitet
            byte[] baReplyData = null;
            try
            {
                baReplyData = itfDevice_Communicator.RequestData(this.GetRequestData());
            }
            catch (Exception oException)
            {
                throw oException;
            }
            if(baReplyData == null)
                return(false);
            // Fehler vorinitialisieren
            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;


            // Both the result and the final m_caErrorReply come from parsing the reply, which may
            // also write the local file.
            return(SetData_FromResponse(baReplyData));
            
        } // RequestPackage



    } // Klasse für "DeviceManager_DataPackage_File" V0100-0102

} // Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
