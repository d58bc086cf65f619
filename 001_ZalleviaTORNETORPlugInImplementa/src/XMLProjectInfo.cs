using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// This class represents an XML document which contains references to projects and archives.
	/// </summary>
	[XmlRoot("XMLProjectInfo")]
	public class XMLProjectInfo
	{
		#region CONSTRUCTOR
		/// <summary>
		/// Constructor
		/// </summary>
		public XMLProjectInfo()
		{
			// Written out as the ProjectInfoVersion attribute. When a file is read, the file's own
			// value replaces this one.
			m_strProjectInfoVersion = "1.0.0.0";
			m_oaProjectFiles		= new StringCollection();
			m_oaDevicePlugInFiles	= new StringCollection();
		}//Constructor
		#endregion


		#region flags and objects declaration

		/// <summary>
		/// The fields are ignored by XmlSerializer. Only the public properties below are written
		/// and read.
		/// </summary>
		[XmlIgnore]	protected string			m_strProjectInfoVersion;
		[XmlIgnore]	protected StringCollection	m_oaProjectFiles;
		[XmlIgnore]	protected StringCollection	m_oaDevicePlugInFiles;
		#endregion

		#region INTERFACE XMLProjectInfo
		
		/// <summary>
		/// attribute which contains the xml format version of this class
		/// </summary>
		[XmlAttribute("ProjectInfoVersion")]	
		public string ProjectInfoVersion 
		{
			get 
			{
				return m_strProjectInfoVersion;
			}
			set 
			{	
				m_strProjectInfoVersion = value;
			}
		}//ProjectInfoVersion

		/// <summary>
		/// Contains a list of all referenced project files
		/// </summary>
		[XmlArray(ElementName="ProjectFileArray")]
		[XmlArrayItem(ElementName="ProjectFile", Type=typeof(System.String))]
		public StringCollection ProjectFiles 
		{
			get 
			{
				return m_oaProjectFiles;
			}
			set 
			{	
				m_oaProjectFiles = value;
			}
		}//ProjectFiles
 
		/// <summary>
		/// Contains a list of all referenced device plugin files
		/// </summary>
		[XmlArray(ElementName="DevicePlugInFileArray")]
		[XmlArrayItem(ElementName="DevicePlugInFile", Type=typeof(System.String))]
		public StringCollection DevicePlugInFiles 
		{
			get 
			{
				return m_oaDevicePlugInFiles;
			}
			set 
			{	
				m_oaDevicePlugInFiles = value;
			}
		}//DevicePlugInFiles
 


		/// <summary>
		/// adds a list of unique project files
		/// </summary>
		/// <param name="oNewProjectFiles">project files</param>
		public void ProjectFiles_Add(StringCollection oNewProjectFiles)
		{
			// Entries are skipped if already present, including repeats within the passed list.
			// The comparison is an exact, case-sensitive string match, so paths differing only in
			// case count as different.
			foreach (string strProjectFile in oNewProjectFiles)
			{
				if (m_oaProjectFiles.Contains(strProjectFile) == false)
				{
					m_oaProjectFiles.Add(strProjectFile);
				}
			}//foreach

		}//ProjectFiles_Add()


		/// <summary>
		/// adds a list of unique device plugin files
		/// </summary>
		/// <param name="oNewPlugInFiles">plugin files</param>
		public void DevicePlugInFiles_Add(StringCollection oNewPlugInFiles)
		{
			// Same duplicate rule as ProjectFiles_Add: exact, case-sensitive match.
			foreach (string strPlugInFile in oNewPlugInFiles)
			{
				if (m_oaDevicePlugInFiles.Contains(strPlugInFile) == false)
				{
					m_oaDevicePlugInFiles.Add(strPlugInFile);
				}
			}//foreach

		}//DevicePlugInFiles_Add()


		/// <summary>
		/// adds a unique project file
		/// </summary>
		/// <param name="strNewProjectFile">project file</param>
		public void ProjectFiles_Add(string strNewProjectFile)
		{
			if (m_oaProjectFiles.Contains(strNewProjectFile) == false)
			{
				m_oaProjectFiles.Add(strNewProjectFile);
			}
		}//ProjectFiles_Add()


		/// <summary>
		/// adds a unique device plugin file
		/// </summary>
		/// <param name="strNewPlugInFiles">plugin file</param>
		public void DevicePlugInFiles_Add(string strNewPlugInFiles)
		{
			if (m_oaDevicePlugInFiles.Contains(strNewPlugInFiles) == false)
			{
				m_oaDevicePlugInFiles.Add(strNewPlugInFiles);
			}
		}//DevicePlugInFiles_Add()


		/// <summary>
		/// resets the list of project files
		/// </summary>
		public void ProjectFiles_Clear()
		{
			m_oaProjectFiles.Clear();
		}//ProjectFiles_Clear()


		/// <summary>
		/// resets the list of device plugin files
		/// </summary>
		public void DevicePlugInFiles_Clear()
		{
			m_oaDevicePlugInFiles.Clear();
		}//DevicePlugInFiles_Clear()


		/// <summary>
		/// deletes a list of project files
		/// </summary>
		/// <param name="oRemoveProjectFiles">project files</param>
		public void ProjectFiles_Remove(StringCollection oRemoveProjectFiles)
		{
			foreach (string strProjectFile in oRemoveProjectFiles)
			{
				// Remove drops only the first matching entry. The Contains check just skips
				// entries that are not present.
				if (m_oaProjectFiles.Contains(strProjectFile) == true)
				{
					m_oaProjectFiles.Remove(strProjectFile);
				}
			}//foreach

		}//ProjectFiles_Remove()


		/// <summary>
		/// deletes a list of device plugin files
		/// </summary>
		/// <param name="oRemovePlugInFiles">plugin files</param>
		public void DevicePlugInFiles_Remove(StringCollection oRemovePlugInFiles)
		{
			foreach (string strPlugInFile in oRemovePlugInFiles)
			{
				if (m_oaDevicePlugInFiles.Contains(strPlugInFile) == true)
				{
					m_oaDevicePlugInFiles.Remove(strPlugInFile);
				}
			}//foreach

		}//DevicePlugInFiles_Remove()


		/// <summary>
		/// checks wether a project file is already added
		/// </summary>
		/// <param name="strProjectFile">with full path</param>
		/// <returns>true = file already added</returns>
		public bool ProjectFiles_Contains(string strProjectFile)
		{
			return m_oaProjectFiles.Contains(strProjectFile);

		}//ProjectFiles_Contains()


		/// <summary>
		/// checks wether a device plugin file is already added 
		/// </summary>
		/// <param name="strPlugInFile">with full path</param>
		/// <returns>true = file already added</returns>
		public bool DevicePlugInFiles_Contains(string strPlugInFile)
		{
			return m_oaDevicePlugInFiles.Contains(strPlugInFile);

		}//DevicePlugInFiles_Contains()


		/// <summary>
		/// checks wether a file is already added in the project or device plugin lists
		/// </summary>
		/// <param name="strFile">with full path</param>
		/// <returns>true = file already added</returns>
		public bool Contains(string strFile)
		{
			// Returns true if the file is in either list. It does not say which one.
			if (m_oaProjectFiles.Contains(strFile) == true)
			{
				return true;
			}

			if (m_oaDevicePlugInFiles.Contains(strFile) == true)
			{
				return true;
			}

			return false;

		}//Contains()

		#endregion
		
		#region Serialisation
		/// <summary>
		/// loads the project info data
		/// </summary>
		/// <param name="oProjectInfoFile">Path of filename</param>
		/// <returns>XMLProjectInfo objekt or null</returns>
		public static XMLProjectInfo ReadProjectInfo(FileInfo oProjectInfoFile)
		{
			// A new FileInfo is created so that Exists reflects the file's current state rather
			// than any state cached in the argument.
			FileInfo oFI = new FileInfo(oProjectInfoFile.FullName);
			
			if (oFI.Exists == false)
			{
				return null;
			}

			String strFilename = oProjectInfoFile.FullName;
			if (strFilename.Length == 0)
			{
				return null;
			}

			XMLProjectInfo oProjectInfo = null;
			try
			{
				XmlSerializer oProjectSerializer = new XmlSerializer(typeof(XMLProjectInfo));
				XmlTextReader oReader = new XmlTextReader(strFilename);
				// Documents containing a DTD are rejected, which makes deserialization throw, and
				// the method then returns null.
				oReader.DtdProcessing = DtdProcessing.Prohibit;
				try 
				{
					// Every failure, in serializer creation, reading or parsing, is traced and
					// turns into a null result. Callers only need a null check.
					oProjectInfo = (XMLProjectInfo)oProjectSerializer.Deserialize(oReader);
				}
				catch (Exception exDeserialize)
				{
					Trace.Write("XMLProjectInfo: " + exDeserialize.Message);
					return null;
				}
				finally
				{
					// The reader is closed whether or not deserialization succeeded.
					oReader.Close();
				}
			}
			catch (Exception exSerializerFactory)
			{
				Trace.Write("XMLProjectInfo: " + exSerializerFactory.Message);
				return null;
			}

			if (oProjectInfo == null)
			{
				Trace.Write("XMLProjectInfo: oProjectInfo ist null");
				return null;
			}

			return oProjectInfo;

		}//ReadProjectInfo()



		/// <summary>
		/// stores the projectinfo data
		/// </summary>
		/// <param name="oProjectInfoFile">Path of filename</param>
		/// <param name="oProjectInfo">store data</param>
		/// <returns>true=store successfully</returns>
		public static bool WriteProjectInfo(FileInfo oProjectInfoFile, XMLProjectInfo oProjectInfo)
		{
			if (oProjectInfo == null)
			{
				return false;
			}

			string strFilename = oProjectInfoFile.FullName;
			if (strFilename.Length == 0)
			{
				return false;
			}
			try
			{
				XmlSerializer oSerializer = new XmlSerializer(typeof(XMLProjectInfo));
				// An existing file is overwritten. The document is written as indented UTF-8.
				XmlTextWriter oWriter = new XmlTextWriter(oProjectInfoFile.FullName, System.Text.Encoding.UTF8);
				oWriter.Formatting = Formatting.Indented;
				oSerializer.Serialize(oWriter, oProjectInfo);
				oWriter.Flush();
				oWriter.Close();
				oWriter = null;
				GC.Collect();
			}
			catch (Exception exSerializerFactory)
			{
				// Errors are only traced. The caller learns of a failure only through the false
				// result.
				Trace.Write("XMLProjectInfo: " + exSerializerFactory.Message);
				return false;
			}
			return true;

		}//WriteProjectInfo()
		#endregion



	}//class XMLProjectInfo
}
