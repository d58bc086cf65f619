/*
 * Holds two string lists, project files and device plug-in files, plus a version string, and maps
 * them to and from XML. The add helpers skip values already present, so lists built through them
 * hold no duplicates. The remove helpers delete matching values, and the contains helpers test one
 * or both lists. ReadProjectInfo and WriteProjectInfo load and save a whole instance and report
 * failure as null or false after writing a trace message rather than throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Specialized;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for XMLProjectInfo.
	/// </summary>
	[XmlRoot("XMLProjectInfo")]
	public class XMLProjectInfo
	{
		/// <summary>
		/// The fields are ignored by the serializer; XML goes through the public properties, which
		/// carry the element and attribute names.
		/// </summary>
		[XmlIgnore]
		protected string m_strProjectInfoVersion = "";
		[XmlIgnore]
		protected System.Collections.Specialized.StringCollection m_oaProjectFiles = null;
		[XmlIgnore]
		protected System.Collections.Specialized.StringCollection m_oaDevicePlugInFiles = null;

		public XMLProjectInfo()
		{
			// This default remains when the XML has no ProjectInfoVersion attribute.
			m_strProjectInfoVersion = "1.0.0.0";

			m_oaProjectFiles = new System.Collections.Specialized.StringCollection();
			m_oaDevicePlugInFiles = new System.Collections.Specialized.StringCollection();
		}

		[XmlAttribute("ProjectInfoVersion")]
		public string ProjectInfoVersion
		{
			get
			{
				return this.m_strProjectInfoVersion;
			}
			set
			{
				this.m_strProjectInfoVersion = value;
			}
		}

		[XmlArray(ElementName="ProjectFileArray")]
		[XmlArrayItem(ElementName="ProjectFile",Type=typeof(string))]
		public System.Collections.Specialized.StringCollection ProjectFiles
		{
			get
			{
				return this.m_oaProjectFiles;
			}
			// Accepts null, but the helper methods assume both lists are non-null.
			set
			{
				this.m_oaProjectFiles = value;
			}
		}

		[XmlArray(ElementName="DevicePlugInFileArray")]
		[XmlArrayItem(ElementName="DevicePlugInFile",Type=typeof(string))]
		public System.Collections.Specialized.StringCollection DevicePlugInFiles
		{
			get
			{
				return this.m_oaDevicePlugInFiles;
			}
			set
			{
				this.m_oaDevicePlugInFiles = value;
			}
		}

		/// <summary>
		/// Comparison is exact and case-sensitive; adding ["a","b"] to ["b"] gives ["b","a"].
		/// </summary>
		public void ProjectFiles_Add(System.Collections.Specialized.StringCollection oNewProjectFiles)
		{
			foreach(string strValue in oNewProjectFiles)
			{
				if(this.m_oaProjectFiles.Contains(strValue) == false)
				{
					this.m_oaProjectFiles.Add(strValue);
				}
			}
		}

		public void DevicePlugInFiles_Add(System.Collections.Specialized.StringCollection oNewPlugInFiles)
		{
			foreach(string strValue in oNewPlugInFiles)
			{
				if(this.m_oaDevicePlugInFiles.Contains(strValue) == false)
				{
					this.m_oaDevicePlugInFiles.Add(strValue);
				}
			}
		}

		public void ProjectFiles_Add(string strNewProjectFile)
		{
			if(this.m_oaProjectFiles.Contains(strNewProjectFile) == false)
			{
				this.m_oaProjectFiles.Add(strNewProjectFile);
			}
		}

		public void DevicePlugInFiles_Add(string strNewPlugInFiles)
		{
			if(this.m_oaDevicePlugInFiles.Contains(strNewPlugInFiles) == false)
			{
				this.m_oaDevicePlugInFiles.Add(strNewPlugInFiles);
			}
		}

		public void ProjectFiles_Clear()
		{
			this.m_oaProjectFiles.Clear();
		}

		public void DevicePlugInFiles_Clear()
		{
			this.m_oaDevicePlugInFiles.Clear();
		}

		/// <summary>
		/// Each value removes only its first occurrence; a list loaded from XML or set directly may
		/// still hold a second copy.
		/// </summary>
		public void ProjectFiles_Remove(System.Collections.Specialized.StringCollection oRemoveProjectFiles)
		{
			foreach(string strValue in oRemoveProjectFiles)
			{
				if(this.m_oaProjectFiles.Contains(strValue) == true)
				{
					this.m_oaProjectFiles.Remove(strValue);
				}
			}
		}

		public void DevicePlugInFiles_Remove(System.Collections.Specialized.StringCollection oRemovePlugInFiles)
		{
			foreach(string strValue in oRemovePlugInFiles)
			{
				if(this.m_oaDevicePlugInFiles.Contains(strValue) == true)
				{
					this.m_oaDevicePlugInFiles.Remove(strValue);
				}
			}
		}
		public bool ProjectFiles_Contains(string strProjectFile)
		{
			return this.m_oaProjectFiles.Contains(strProjectFile);
		}

		public bool DevicePlugInFiles_Contains(string strPlugInFile)
		{
			return this.m_oaDevicePlugInFiles.Contains(strPlugInFile);
		}

		/// <summary>
		/// True when the name is in either list, project files checked first.
		/// </summary>
		public bool Contains(string strFile)
		{
			if(this.m_oaProjectFiles.Contains(strFile) == true)
			{
				return true;
			}

			if(this.m_oaDevicePlugInFiles.Contains(strFile) == true)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Returns null when the file is missing, the reader cannot be created, or parsing fails or
		/// yields null.
		/// </summary>
		static public XMLProjectInfo ReadProjectInfo(FileInfo oProjectInfoFile)
		{
			FileInfo fiOriginal = new FileInfo(oProjectInfoFile.FullName);

			if(fiOriginal.Exists == false) return null;

			string strFilename = oProjectInfoFile.FullName;

			if(strFilename.Length == 0) return null;

			XMLProjectInfo oProjectInfo = null;

			try
			{
				XmlSerializer xsPSP = new XmlSerializer(typeof(XMLProjectInfo));
				
				XmlTextReader xtr = new XmlTextReader(strFilename);
				// Stops DTDs or external entities named in the file from being fetched.
				xtr.XmlResolver = null;
				try
				{
					oProjectInfo = (XMLProjectInfo)xsPSP.Deserialize(xtr);
				}
				catch (Exception exc)
				{
					Trace.Write("XMLProjectInfo: " + exc.Message);
					return null;
				}
				finally
				{
					// Closes the reader on both success and failure so the file handle is
					// released.
					xtr.Close();
				}
			}
			catch (Exception exc)
			{
				Trace.Write("XMLProjectInfo: " + exc.Message);
				return null;
			}

			if(oProjectInfo == null)
			{
				Trace.Write("XMLProjectInfo: oProjectInfo ist null");
				return null;
			}

			return oProjectInfo;
		}

		/// <summary>
		/// Serializes as indented UTF-8, replacing any existing file; returns false for a null
		/// instance or on any write error.
		/// </summary>
		static public bool WriteProjectInfo(FileInfo oProjectInfoFile,XMLProjectInfo oProjectInfo)
		{
			if(oProjectInfo == null) return false;

			string strFilename = oProjectInfoFile.FullName;

			if(strFilename.Length == 0) return false;

			try
			{
				XmlSerializer oSerializer = new XmlSerializer(typeof(XMLProjectInfo));
		
				XmlTextWriter oTextWriter = new XmlTextWriter(oProjectInfoFile.FullName,System.Text.Encoding.UTF8);
				oTextWriter.Formatting = System.Xml.Formatting.Indented;
				oSerializer.Serialize(oTextWriter,oProjectInfo);
				oTextWriter.Flush();
				oTextWriter.Close();
				oTextWriter = null;
				System.GC.Collect();
			}
			catch(Exception exc)
			{
				Trace.Write("XMLProjectInfo: " + exc.Message);
				return false;
			}
			return true;
		}

	}
}
