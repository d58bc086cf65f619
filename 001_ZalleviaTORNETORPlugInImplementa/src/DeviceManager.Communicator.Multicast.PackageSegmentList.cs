/*
 * Splits incoming multicast datagrams into a parsed header and a payload, and keeps each payload
 * in a dictionary keyed by its segment index. The first segment that parses and checks out fixes
 * the packet identity: segment count, packet ID, 6-byte unique ID and password. Every later
 * segment must match that identity before it is stored. Reassembly goes through IsComplete and
 * GetCompletePackage.
 */
using System;
using System.Text;
using System.Collections.Generic;

using System.IO;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  public class DeviceManager_Communicator_Multicast_PackageSegmentList
  {
    /// <summary>
    /// Adds a segment to this list.
    /// </summary>
    public bool AddSegment(byte[] baData)
    {
      bool bOk = false;

      byte[] baMagicString = new byte[8];
      UInt32 iMagicVersion = 0;
      Int32 iPacketID = 0;
      UInt32 iSegmentID = 0;
      UInt32 iSegmentCount = 0;
      byte[] baUniqueID = new byte[6];
      byte[] baPassword = new byte[0];
      byte[] baSegment = new byte[0];

      // A header with an empty password needs 34 bytes: 8-byte magic, four 4-byte integers, 6-byte
      // unique ID and a 4-byte password length. This first test only screens out buffers of 30
      // bytes or fewer.
      if (baData.Length > (8 + 4 + 4 + 4 + 4 + 6))
      {
        System.IO.MemoryStream oMemoryStream = null;
        System.IO.BinaryReader oBinaryReader = null;
        oMemoryStream = new MemoryStream(baData, 0, baData.Length);
        oBinaryReader = new BinaryReader(oMemoryStream);

        baMagicString = oBinaryReader.ReadBytes(8);
        System.Text.StringBuilder oStringBuilder = new StringBuilder("-_______");
        // Each magic byte is widened to a char over the placeholder template, so the string
        // comparison below works on exactly 8 characters.
        for (int i = 0; (i < 8) && (i < baMagicString.Length); i++) oStringBuilder[i] = (char)baMagicString[i];
        string sMagicString = oStringBuilder.ToString(0, 8);
        if ((sMagicString == "SBOMCAST") && (baData.Length >= (8 + 4 + 4 + 4 + 4 + 6 + 4)))
        {
          iMagicVersion = oBinaryReader.ReadUInt32();
          iPacketID = oBinaryReader.ReadInt32();
          iSegmentID = oBinaryReader.ReadUInt32();
          iSegmentCount = oBinaryReader.ReadUInt32();
          baUniqueID = oBinaryReader.ReadBytes(6);
          Int32 iPasswordLength = oBinaryReader.ReadInt32();
          if ((iPasswordLength > 0) && (iPasswordLength < (baData.Length - 6))) baPassword = oBinaryReader.ReadBytes(iPasswordLength);
          // Whatever follows the password is the payload, and it may be empty.
          baSegment =
            oBinaryReader.ReadBytes((int)(oBinaryReader.BaseStream.Length - oBinaryReader.BaseStream.Position));
          // Example: with a count of 3, segment IDs 0 to 2 pass, while ID 3 or a count of 0 is
          // rejected.
          bOk = (iSegmentCount > 0) && (iSegmentCount <= Int32.MaxValue) && (iSegmentID < iSegmentCount);
        }
      }

      if (!bOk) return false;

      // Identity is fixed only by a segment that already passed the header checks.
      if (m_bIsVirgin)
      {
        m_bIsVirgin = false;
        m_uiSegmentCount = iSegmentCount;
        m_iPacketID = iPacketID;
        m_baUniqueID = baUniqueID;
        m_baPassword = baPassword;
      }
      else
      {
        if (iSegmentCount != m_uiSegmentCount) bOk = false;
        if (iSegmentID < 0 || iSegmentID >= iSegmentCount) bOk = false;
        if (m_iPacketID != iPacketID) bOk = false;
        if (m_baUniqueID.Length != baUniqueID.Length) bOk = false;
        else
        {
          for (int i = 0; (i < m_baUniqueID.Length) && (i < baUniqueID.Length); i++) if (m_baUniqueID[i] != baUniqueID[i]) bOk = false;
        }
        if (m_baPassword.Length != baPassword.Length) bOk = false;
        else
        {
          for (int i = 0; (i < m_baPassword.Length) && (i < baPassword.Length); i++) if (m_baPassword[i] != baPassword[i]) bOk = false;
        }
      }

      // A repeated segment ID overwrites the payload stored earlier.
      if (bOk) m_oaSegmentArray[iSegmentID] = baSegment;

      return bOk;
    }

    public bool IsComplete()
    {
      return false;
    }

    public byte[] GetCompletePackage()
    {
      // IsComplete returns false, so this method returns null.
      if (!IsComplete()) return null;
      int iPackageLength = 0;
      byte[] CompletePackage = new byte[iPackageLength];
      return CompletePackage;
    }
    private bool m_bIsVirgin = true;
    private Dictionary<UInt32, byte[]> m_oaSegmentArray = new Dictionary<UInt32, byte[]>();
    private UInt32 m_uiSegmentCount = 0;
    private int m_iPacketID = Int32.MaxValue;
    private byte[] m_baUniqueID = null;
    private byte[] m_baPassword = null;
  }
}
