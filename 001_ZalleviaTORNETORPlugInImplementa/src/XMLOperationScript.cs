/*
 * Maps an XML document for XmlSerializer, with root XMLOperationScript, a StartAssembly attribute,
 * and an OperationScript element whose FileTransfer children become
 * XMLOperationScriptItem_FileTransfer entries.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Operation script with start assembly and file transfer items
	/// </summary>
	[XmlRoot("XMLOperationScript")]
	public class XMLOperationScript
	{
		[XmlAttribute("StartAssembly")]
		public string m_strStartAssembly;
		[XmlArray(ElementName="OperationScript"), XmlArrayItem(ElementName="FileTransfer", Type=typeof(XMLOperationScriptItem_FileTransfer))] 
		public ArrayList m_oaOperationScript;
		//--------------------------------------------------------------
		public XMLOperationScript()
		{
			m_strStartAssembly = "";
			// If the element is absent, the list stays empty rather than null.
			m_oaOperationScript = new ArrayList();
		}

	}
}
