/*
 * XML-serializable classes describing a file-transfer script. The root carries a StartAssembly
 * attribute and an OperationScript list of FileTransfer elements. Each element holds a
 * TransferType and LocalFile and DeviceFile children. Each file gives its path type, path,
 * optional check path, open flag, check date and post-operation, and
 * DeviceManager_FileExchangeScript reads these while running the script.
 */
using System;
using System.Collections;
using System.Xml.Serialization;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{

	/// <summary>
	/// Beschreibt ein Script zum FileTransfer für das SequenceFile und den FirmwareDownload
	/// </summary>
	[XmlRoot("XMLOperationScript")]
	public class XMLOperationScript
	{
		[XmlAttribute("StartAssembly")]		
		public string	m_strStartAssembly		= "";

		/// <summary>
		/// The deserializer fills this list with XMLOperationScriptItem_FileTransfer objects, one
		/// per FileTransfer element.
		/// </summary>
		[XmlArray(ElementName="OperationScript")]
		[XmlArrayItem(ElementName="FileTransfer",Type=typeof(XMLOperationScriptItem_FileTransfer))]
		public ArrayList m_oaOperationScript	= null;


		public XMLOperationScript()
		{
			m_strStartAssembly	= "";

			// An empty list, not null, lets a script without an OperationScript element report a
			// count of 0.
			m_oaOperationScript	= new ArrayList();

		}
	}

	public class XMLOperationScriptItem_FileTransfer
	{
		[XmlAttribute("TransferType")]		
		public int						m_iTransferType		= 0;	//0: NOP, 1: Upload Sbox -> PC, 2: Download PC -> Sbox

		[XmlElement(ElementName="LocalFile",Type=typeof(XMLOperationScriptData_File))]
		public XMLOperationScriptData_File			m_oLocalFile	= null;

		[XmlElement(ElementName="DeviceFile",Type=typeof(XMLOperationScriptData_File))]
		public XMLOperationScriptData_File			m_oDeviceFile	= null;

		public XMLOperationScriptItem_FileTransfer()
		{
			m_iTransferType				= 0;

			// The default file objects stay in place when the element lacks a LocalFile or
			// DeviceFile child, so the empty path then makes a transfer return false.
			m_oLocalFile	= new XMLOperationScriptData_File();

			m_oDeviceFile	= new XMLOperationScriptData_File();
		}

	}

	public class XMLOperationScriptData_File
	{
		[XmlAttribute("FilePathType")]		
		public byte					m_bFilePathType	= 0;	//0: Absoluter Pfad, 1: Relativ zur Familie, 2: Relativ zum Projekt

		[XmlAttribute("FilePath")]
		public string				m_strFilePath	= "";

		[XmlAttribute("FileFlag_CheckFilePath")]
		public string				m_strFileFlag_CheckFilePath	= "";

		[XmlAttribute("FileFlag")]		
		public byte					m_bFileFlag		= 0;	//0: Open, 1: CreateNew, 2: Create, 3: Append

		/// <summary>
		/// The default of zero ticks tells UploadFromDevice to skip the date comparison.
		/// </summary>
		[XmlAttribute("FileFlag_CheckDate")]
		public DateTime			m_oFileFlag_CheckDate = new DateTime(0);

		[XmlAttribute("FileRequired")]
		public bool				m_bIsFileRequired = false;

		[XmlAttribute("FileOperation")]		
		public byte					m_bFileOperation		= 0;	//0: nop, 1: Unpack, 2: Stop immediately, 3: Start Program

		public XMLOperationScriptData_File()
		{
			m_bFilePathType		= 0;
			m_strFilePath		= "";

			m_bFileFlag			= 0;
			m_bIsFileRequired	= false;

			m_bFileOperation	= 0;

			m_oFileFlag_CheckDate = new DateTime(0);
		}

	}
}
