using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    #region Class_DeviceManager_Communicator_Multicast_PackageSegmentList
    /// <summary>
    /// This class is used to collect unordered package segments (SBO Multicast) to complete packages.
    /// The class ensures that the segments belongs together.
    /// </summary>
    public class DeviceManager_Communicator_Multicast_PackageSegmentList
    {
        #region Member variables
        /// <summary>
        /// Stays true until the first segment that parses and passes the range check; that segment
        /// fixes count, packet ID, unique ID and password for all later ones.
        /// </summary>
        private bool m_bIsVirgin = true;
        private Dictionary<uint, byte[]> m_oaSegmentArray = new Dictionary<uint, byte[]>();
        private uint m_uiSegmentCount = 0;
        private int m_iPacketID = int.MaxValue;
        private byte[] m_baUniqueID;
        private byte[] m_baPassword;
        #endregion

        /// <summary>
        /// Returns true only for a segment that parses and matches the packet started by the first
        /// accepted segment. A repeated segment ID overwrites the data stored earlier for that ID.
        /// </summary>
        public bool AddSegment(byte[] baData)
        {
            bool bResult = false;
            
            // Convert Input Array to Structure
            // Packet Header: 64 Bit/      8Byte Identify[8] is the ASCII String "SBOMCAST"
            //                32 Bit/      4Byte FltVersion
            //                32 Bit/      4Byte PktID is the global packet ID
            //                32 Bit/      4Byte SegID Current segment
            //                32 Bit/      4Byte SegCount Number of segments
            //                48 Bit/      6Byte UID is the recievers DeviceID to identify the receiver unique
            //                32 Bit/      2Byte PasswdLen 4Byte pad -> Length of the Password
            //                var Bit/ PasswdLen Byte Password variable length

            byte[] baIdentify = new byte[8];
            int iPacketID = 0;
            uint uiSegmentID = 0;
            uint uiSegmentCount = 0;
            byte[] baUniqueID = new byte[6];
            byte[] baPassword = new byte[0];
            byte[] oaSegmentData = new byte[0] ;


              
            // The fixed header is 34 bytes (8 + 4 + 4 + 4 + 4 + 6 + 4), so at least one byte
            // beyond it is required. Shorter input leaves uiSegmentCount at 0, and the range check
            // below then rejects it.
            if (baData.Length > 34)
            {
                 MemoryStream pmsReader = null;
                 BinaryReader pbrReader = null;
                 pmsReader = new MemoryStream(baData, 0, baData.Length);
                 pbrReader = new BinaryReader(pmsReader);

                //Identify der Discover Tools abfragen
                 baIdentify = pbrReader.ReadBytes(8);
                 // Pre-filled to eight characters so each indexed assignment stays in range; any
                 // position not overwritten keeps its placeholder and the identifier cannot match.
                 StringBuilder sb = new StringBuilder("-_______");
                 for (int i = 0; i < 8 && i < baIdentify.Length; i++)
                 {
                    sb[i] = (char)baIdentify[i];
                 }
                 string sIdentify = sb.ToString(0, 8);




                    
                if (sIdentify == "SBOMCAST")
                {
                    pbrReader.ReadUInt32();  // FltVersion not used

                    iPacketID = pbrReader.ReadInt32();  // iPacketID; 
                    uiSegmentID = pbrReader.ReadUInt32();      // uiSegmentID
                    uiSegmentCount = pbrReader.ReadUInt32();      // uiSegmentCount

                    baUniqueID = pbrReader.ReadBytes(6);  // baUniqueID

                    // Read as a four-byte little-endian value, as BinaryReader always does.
                    Int32 i32PasswordLength = pbrReader.ReadInt32();

                    // Outside this range no password is read, so the bytes at this position become
                    // part of the segment data.
                    if ((i32PasswordLength > 0) &&(i32PasswordLength < baData.Length - 6))
                    {
                        baPassword = pbrReader.ReadBytes(i32PasswordLength);      // baPassword
                    }

                    // Everything after the header and password is the payload of this segment.
                    oaSegmentData = pbrReader.ReadBytes((int) (pbrReader.BaseStream.Length - pbrReader.BaseStream.Position));// read the remaining data

                    bResult = true;
                }
                 
            }


            // segment ID should be within the number of segments
            if ((uiSegmentID < 0) || (uiSegmentID >= uiSegmentCount))
            {
                bResult = false;
            }

            // The first accepted segment need not be segment 0, since segments may arrive in any
            // order.
            if (m_bIsVirgin && bResult)
            {
                m_bIsVirgin = false;
                m_oaSegmentArray = new Dictionary<uint, byte[]>();
                m_uiSegmentCount = uiSegmentCount;
                m_iPacketID = iPacketID;
                m_baUniqueID = baUniqueID;
                m_baPassword = baPassword;
            }
            else if (!m_bIsVirgin)
            {
                // check that it is the correct package

                // number of segments should be the same
                if (uiSegmentCount != m_uiSegmentCount)
                {
                    bResult = false;
                }


                //packet ID should be the same
                if (m_iPacketID != iPacketID)
                {
                    bResult = false;
                }

                //Unique ID should be the same
                if (m_baUniqueID.Length != baUniqueID.Length)
                {
                    bResult = false;
                }
                else
                {
                    for (int i = 0; (i < m_baUniqueID.Length) && (i < baUniqueID.Length); i++)
                    {
                        if (m_baUniqueID[i] != baUniqueID[i])
                        {
                            bResult = false;
                        }
                    }               
                }

                //Password ID should be the same
                if (m_baPassword.Length != baPassword.Length)
                {
                    bResult = false;
                }
                else
                {
                    for (int i = 0; (i < m_baPassword.Length) && (i < baPassword.Length); i++)
                    {
                        if (m_baPassword[i] != baPassword[i])
                        {
                            bResult = false;
                        }
                    }
                }

            }

            if (bResult)
            {
                // Keyed by segment ID so that arrival order does not matter.
                m_oaSegmentArray[uiSegmentID] = oaSegmentData;
            }




            return bResult;
        }

        public bool IsComplete()
        {
            return false;
        }

        public byte[] GetCompletePackage()
        {
            if (IsComplete() == false)
            {
                return null;
            }
            
            Int32 i32PacketLength = 0;

            byte[] baCompletePacket = new byte[i32PacketLength];

            return baCompletePacket;
        }

    }
    #endregion
}
