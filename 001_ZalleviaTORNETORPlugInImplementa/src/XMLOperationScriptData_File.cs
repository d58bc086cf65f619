/*
 * Holds one file entry of an operation script for XML serialization. Each public field maps to a
 * named XML attribute, so XmlSerializer reads and writes them without extra code.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  public class XMLOperationScriptData_File
  {
    //--XML-File-Data---------------------------------------------------------------
    [XmlAttribute("FilePathType")]
    public byte m_bFilePathType = (byte)0;

    [XmlAttribute("FilePath")]
    public string m_strFilePath = "";

    [XmlAttribute("FileFlag_CheckFilePath")]
    public string m_strFileFlag_CheckFilePath = "";

    [XmlAttribute("FileFlag")]
    public byte m_bFileFlag = (byte)0;

    /// <summary>
    /// new DateTime() equals DateTime.MinValue, and that value is written whenever no check date
    /// was set.
    /// </summary>
    [XmlAttribute("FileFlag_CheckDate")]
    public DateTime m_oFileFlag_CheckDate = new DateTime();

    [XmlAttribute("FileRequired")]
    public bool m_bIsFileRequired = false;

    [XmlAttribute("FileOperation")]
    public byte m_bFileOperation = (byte)0;
    //-------------------------------------------------------------------------------
  }
}
