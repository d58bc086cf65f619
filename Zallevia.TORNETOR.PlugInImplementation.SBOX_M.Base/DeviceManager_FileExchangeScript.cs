/*
 * Runs an XML file-transfer script between the PC and a device through the communicator.
 * ValidateScript turns the script string into an XMLOperationScript. ExecuteScript parses on
 * demand, walks the FileTransfer items, sends TransferType 1 to UploadFromDevice and 2 to
 * DownloadToDevice, and advances the progress callback. Both transfer methods resolve the local
 * path against the family, project or absolute base, build a DeviceManager_DataPackage_File,
 * decide from the local FileFlag whether to move data, then run the local FileOperation (unpack,
 * fail or start program). The communicator, the parsed script and the two base paths are set once
 * in the constructor and shared by all calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{

	/// <summary>
	/// Zusammenfassung für DeviceManager_FileExchangeScript.
	/// </summary>
	public class DeviceManager_FileExchangeScript
	{
		/// <summary>
		/// Handed to the data package for every request or send; when null, ExecuteScript fails
		/// before any item runs.
		/// </summary>
		protected SBOX_M.Interfaces.IDevice_Communicator	m_itfCommunicator;

		/// <summary>
		/// Parsed script; starts as an empty instance so StartAssemblyName and the item count work
		/// before validation.
		/// </summary>
		protected XMLOperationScript	m_oOperationScript = null;
		/// <summary>
		/// Set only after a successful parse; ExecuteScript reads it to skip parsing again.
		/// </summary>
		protected bool	m_bValidated = false;
		
		/// <summary>
		/// Base folder for FilePathType 1; joined to the relative path with a backslash.
		/// </summary>
		protected string m_strFamilyPath = "";
		/// <summary>
		/// Base folder for FilePathType 2, joined the same way.
		/// </summary>
		protected string m_strProjectPath = "";
		/// <summary>
		/// Raw XML text; it is parsed only by ValidateScript, never in the constructor.
		/// </summary>
		protected string m_strScript = "";


		public DeviceManager_FileExchangeScript(	SBOX_M.Interfaces.IDevice_Communicator itfCommunicator, 
											string strScript, 
											string strFamilyPath, 
											string strProjectPath)
		{
			m_itfCommunicator			= itfCommunicator;
			m_strScript					= strScript;
			m_strFamilyPath			= strFamilyPath;
			m_strProjectPath		= strProjectPath;

			m_bValidated				= false;

			m_oOperationScript	= new XMLOperationScript();
		}


		public bool ValidateScript()
		{
			// An empty script fails at once and m_bValidated stays false.
			if(m_strScript.Length == 0) return false;

			TextReader trScript = new StringReader(m_strScript);

			XmlSerializer xsPSP = new XmlSerializer(typeof(XMLOperationScript));

			XmlTextReader xtrScript = new XmlTextReader(trScript);
			// With no resolver, external DTDs or entities named in the script are not fetched.
			xtrScript.XmlResolver = null;
			
			try
			{
				// If this throws, the previous script object stays in place and the method returns
				// false.
				this.m_oOperationScript = (XMLOperationScript)xsPSP.Deserialize(xtrScript);
			}
			catch(Exception exc)
			{
				Trace.Write("DeviceManager_FileExchangeScript: " + exc.Message);
				return false;
			}
			
			if(this.m_oOperationScript == null)
			{
				Trace.Write("DeviceManager_FileExchangeScript: m_oOperationScript ist null");
				return false;
			}

			Trace.Write("DeviceManager_FileExchangeScript: AssemblyName = " + this.m_oOperationScript.m_strStartAssembly);

			m_bValidated = true;

			return true;
		}

		public bool ExecuteScript(SBOX_M.Interfaces.IProgressCallback itfProgressCallback, long lUseProgressSteps)
		{
			// Target progress position: current position plus the granted steps, e.g. 40 + 20 =
			// 60. Each return path steps to it, so the caller sees the whole range used whatever
			// the outcome; an exception from a transfer leaves it unreached.
			long lStartProgressCounter = 0;

			if(itfProgressCallback != null)
			{
				lStartProgressCounter = itfProgressCallback.GetCurrentPosition()+lUseProgressSteps;
			}

			if(m_bValidated == false && this.ValidateScript() == false)
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.StepTo(lStartProgressCounter);
				}

				Trace.Write("DeviceManager_FileExchangeScript - ExecuteScriptFehler: Fehler ValidateScript failed");
				return false;
			}

			// A script without items counts as success.
			if(m_oOperationScript.m_oaOperationScript.Count <= 0) 
			{
				Trace.Write("DeviceManager_FileExchangeScript: ExecuteScript hat keine Einträge");

				if(itfProgressCallback != null)
				{
					itfProgressCallback.StepTo(lStartProgressCounter);
				}

				return true;
			}

			long lPositionStepss;
			// Integer share per item, e.g. 20 steps over 3 items gives 6; three increments reach
			// 58 and the final StepTo sets 60. With 8 items and 5 steps the share is 0 and becomes
			// 1.
			lPositionStepss = lUseProgressSteps/this.m_oOperationScript.m_oaOperationScript.Count;

			if(lPositionStepss < 1) lPositionStepss = 1;


			if(this.m_itfCommunicator == null)
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.StepTo(lStartProgressCounter);
				}

				Trace.Write("DeviceManager_FileExchangeScript - ExecuteScriptFehler: m_itfCommunicator == null");
				return false;
			}

			if(m_bValidated == false)
			{
				if(this.ValidateScript() == false)
				{
					if(itfProgressCallback != null)
					{
						itfProgressCallback.StepTo(lStartProgressCounter);
					}

					Trace.Write("DeviceManager_FileExchangeScript - ExecuteScriptFehler: Fehler ValidateScript failed");
					return false;
				}
			}

			if(this.m_oOperationScript == null)
			{
				if(itfProgressCallback != null)
				{
					itfProgressCallback.StepTo(lStartProgressCounter);
				}

				Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: Fehler m_oOperationScript = null ");
				return false;
			}

			// A failed item does not stop the loop; later items still run and the result is false
			// if any item failed.
			bool bTransferOK = true;

			
			foreach(Object oScript in this.m_oOperationScript.m_oaOperationScript)
			{
				if(oScript != null)
				{
					// Items of other types, and transfer types other than 1 and 2, are skipped
					// without moving the progress.
					if(oScript is XMLOperationScriptItem_FileTransfer)
					{
						XMLOperationScriptItem_FileTransfer oFileTransfer = (XMLOperationScriptItem_FileTransfer)oScript;
						switch(oFileTransfer.m_iTransferType)
						{
							case 1: //Upload
								try
								{
									if(itfProgressCallback != null)
									{
										itfProgressCallback.Increment(lPositionStepss);
									}

									if(UploadFromDevice(oFileTransfer) == false)
									{
										Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: UploadFromDevice failed");
										bTransferOK = false;
									}
								}
							
								catch(Exception exc)
								{
									throw exc;
								}
							break;
							case 2: // Download
								try
								{
									if(itfProgressCallback != null)
									{
										itfProgressCallback.Increment(lPositionStepss);
									}
									
									if(DownloadToDevice(oFileTransfer) == false)
									{
										Trace.Write("DeviceManager_FileExchangeScript - ExecuteScript Fehler: DownloadToDevice failed");
										bTransferOK = false;
									}
								}
								
								catch(Exception exc)
								{
									throw exc;
								}
							break;
						}
					}
				}
			}

			if(itfProgressCallback != null)
			{
				itfProgressCallback.StepTo(lStartProgressCounter);
			}

			return bTransferOK;
		}

		/// <summary>
		/// Returns false when the item, either file object or either path is missing. Otherwise the
		/// result reflects the device read and the post-operation; exceptions from the read are
		/// logged and rethrown.
		/// </summary>
		public bool UploadFromDevice(XMLOperationScriptItem_FileTransfer oFileTransfer)
		{
			if(oFileTransfer == null) return false;

			if(oFileTransfer.m_oDeviceFile == null) return false;
			if(oFileTransfer.m_oDeviceFile.m_strFilePath.Length == 0) return false;
			
			if(oFileTransfer.m_oLocalFile == null) return false;
			if(oFileTransfer.m_oLocalFile.m_strFilePath.Length == 0) return false;
			
			FileInfo fiLocalFile = null, fiLocalFileCheck = null;
			
			// Type 1 prefixes the family path, type 2 the project path, any other value takes the
			// path as given. The check file defaults to the local file itself when no check path
			// is set.
			switch(oFileTransfer.m_oLocalFile.m_bFilePathType)
			{
				case 1: // family
					fiLocalFile = new FileInfo(this.m_strFamilyPath + "\\" +  oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(this.m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
				case 2: // project
					fiLocalFile = new FileInfo(this.m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(this.m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
				default:
					fiLocalFile = new FileInfo(oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
			}

			// Byte attributes of the device file are widened to int for the package.
			DeviceManager_DataPackage_File oPackage = new DeviceManager_DataPackage_File(fiLocalFile, 
																						(int)oFileTransfer.m_oDeviceFile.m_bFilePathType, 
																						oFileTransfer.m_oDeviceFile.m_strFilePath,
																						(int)oFileTransfer.m_oDeviceFile.m_bFileFlag,
																						oFileTransfer.m_oDeviceFile.m_oFileFlag_CheckDate,
																						(int)oFileTransfer.m_oDeviceFile.m_bFileOperation);

			
			bool bDoTransfer = true;

			// Decides whether to read from the device. Flag 0 never reads. Flag 1 reads only when
			// the check file is absent. Flag 2 reads unless the check file exists and is newer
			// than a nonzero CheckDate. Flag 3 always reads in append mode. Other values keep the
			// read and leave the mode untouched.
			switch(oFileTransfer.m_oLocalFile.m_bFileFlag)
			{
				case 0: // Open
					bDoTransfer = false;
					oPackage.LocalFile_FileMode = System.IO.FileMode.Open;
				break;
				case 1: // CreateNew
					if(fiLocalFileCheck.Exists == true)			// New wird nur durchgeführt, wenn es die Datei noch nicht gibt
					{
						bDoTransfer = false;
						oPackage.LocalFile_FileMode = System.IO.FileMode.CreateNew;
					}
					else
					{
						oPackage.LocalFile_FileMode = System.IO.FileMode.Create;
					}
				break;
				case 2: // Create
					bDoTransfer = true;

					if(fiLocalFileCheck.Exists == true)
					{
						// Zero ticks is the default date and turns the date check off, so an
						// existing file is overwritten.
						if(oFileTransfer.m_oLocalFile.m_oFileFlag_CheckDate.Ticks != 0)
						{
							if(fiLocalFileCheck.LastWriteTime > oFileTransfer.m_oLocalFile.m_oFileFlag_CheckDate)	//Datei wird nur geschrieben wenn sie neuer ist als im Script vorgegeben.
							{
								bDoTransfer = false;
							}
						}
					}

					oPackage.LocalFile_FileMode = System.IO.FileMode.Create;
				break;
				case 3: // Append
					bDoTransfer		= true;
					oPackage.LocalFile_FileMode = System.IO.FileMode.Append;
				break;
			}

			bool bTransferOK = true;

			if(bDoTransfer == true)
			{
				try
				{
					if(oPackage.RequestPackage(m_itfCommunicator) == false)
					{
						Trace.WriteLine("FileExchangeScript:UploadFromDevice konnte Datei nicht vom Gerät lesen: " + oPackage.DeviceFile);
						bTransferOK = false;
					}
				}
				catch(Exception exc)
				{
					Trace.WriteLine("FileExchangeScript:UploadFromDevice konnte Datei nicht vom Gerät lesen: " + oPackage.DeviceFile + " Exception: " + exc.Message);
					throw exc;
				}
			}

			// The post-operation also runs when the read was skipped, because bTransferOK stays
			// true then.
			if(bTransferOK == true)
			{
				switch(oFileTransfer.m_oLocalFile.m_bFileOperation)
				{
					case 0: //nop
						break;

					case 1: // Unpack
					{
						int iFileExistRetry = 0;
						bool bFileExists = false;

						// Polls up to 100 times with 10 ms pauses, about one second, for the local
						// file to appear.
						while(bFileExists == false && iFileExistRetry < 100)
						{
							FileInfo fiFile = new FileInfo(fiLocalFile.FullName);

							if(fiFile.Exists== true)
							{
								bFileExists = true;
							}
							else
							{
								System.Threading.Thread.Sleep(10);
								iFileExistRetry++;
							}
						}

						if(bFileExists == true)
						{
							// Extraction happens only when this call read the file; the local file
							// is deleted in either case.
							if(bDoTransfer == true)
							{
								// Strips the extension to name the archive, e.g. "fw.zip" gives
								// "fw", opened in the file's own folder.
								string strFileName = fiLocalFile.Name.Remove(fiLocalFile.Name.Length - fiLocalFile.Extension.Length, fiLocalFile.Extension.Length);

								Zallevia.Common.ArchivateSupport.Archivate.CArchivate oArchiv = new Zallevia.Common.ArchivateSupport.Archivate.CArchivate(strFileName, fiLocalFile.DirectoryName);
								string strArchivateResult =	oArchiv.ExtractFilesFromArchive(fiLocalFile.DirectoryName,"*.*",true);

								System.Threading.Thread.Sleep(200);

								// A non-null result is an error message; it is only logged and
								// does not change the return value.
								if(strArchivateResult != null)
								{
									Trace.WriteLine("UploadFromDevice: ExtractFilesFromArchive has failed with message: >" + strArchivateResult + "<for file: " + fiLocalFile.Name);
								}
							}
							
							fiLocalFile.Delete();
						}
						else
						{
							Trace.WriteLine("UploadFromDevice: oLocalFile does not Exists");
						}
					}
					break;

					case 2: // Fatal failure
						bTransferOK = false;
						break;

					case 3: // StartProgram

						// Existence is tested on the check file, but the process started is the
						// local file.
						FileInfo fiStart = new FileInfo(fiLocalFileCheck.FullName);

						if(fiStart.Exists == true)
						{
							System.Diagnostics.Process.Start(fiLocalFile.FullName);
						}
						break;
				}
			}

			return bTransferOK;
		}

		/// <summary>
		/// Mirrors UploadFromDevice in the opposite direction: same argument checks and path
		/// resolution. Data is sent only for local FileFlag 0, and the post-operation still runs
		/// when nothing was sent.
		/// </summary>
		public bool DownloadToDevice(XMLOperationScriptItem_FileTransfer oFileTransfer)
		{
			if(oFileTransfer == null) return false;

			if(oFileTransfer.m_oLocalFile == null) return false;
			if(oFileTransfer.m_oLocalFile.m_strFilePath.Length == 0) return false;

			if(oFileTransfer.m_oDeviceFile == null) return false;
			if(oFileTransfer.m_oDeviceFile.m_strFilePath.Length == 0) return false;


			FileInfo fiLocalFile = null, fiLocalFileCheck = null;
			
			switch(oFileTransfer.m_oLocalFile.m_bFilePathType)
			{
				case 1: // family
					fiLocalFile = new FileInfo(this.m_strFamilyPath + "\\" +  oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(this.m_strFamilyPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
				case 2: // project
					fiLocalFile = new FileInfo(this.m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(this.m_strProjectPath + "\\" + oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
				default:
					fiLocalFile = new FileInfo(oFileTransfer.m_oLocalFile.m_strFilePath);
					if(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath.Length > 0)
					{
						fiLocalFileCheck = new FileInfo(oFileTransfer.m_oLocalFile.m_strFileFlag_CheckFilePath);
					}
					else
					{
						fiLocalFileCheck = fiLocalFile;
					}
				break;
			}
			
			DeviceManager_DataPackage_File oPackage = new DeviceManager_DataPackage_File(fiLocalFile, 
																						(int)oFileTransfer.m_oDeviceFile.m_bFilePathType, 
																						oFileTransfer.m_oDeviceFile.m_strFilePath,
																						(int)oFileTransfer.m_oDeviceFile.m_bFileFlag,
																						oFileTransfer.m_oDeviceFile.m_oFileFlag_CheckDate,
																						(int)oFileTransfer.m_oDeviceFile.m_bFileOperation);
			
			bool bDoTransfer = false;

			// Only flag 0 sends; flags 1 to 3 skip the send. Other values keep bDoTransfer false
			// and leave the mode unset.
			switch(oFileTransfer.m_oLocalFile.m_bFileFlag)
			{
				case 0: // Open
					bDoTransfer = true;
					oPackage.LocalFile_FileMode = System.IO.FileMode.Open;
				break;
				case 1: 
				case 2: 
				case 3: 
					bDoTransfer = false;
					oPackage.LocalFile_FileMode = System.IO.FileMode.Open;
				break;
			}

			bool bTransferOk = true;

			if(bDoTransfer == true)
			{
				try
				{
					// The send's return value is not consulted; only an exception, which is
					// rethrown, ends the call.
					oPackage.SendPackage(m_itfCommunicator);
				}
				catch(Exception exc)
				{
					throw exc;
				}
			}

			if(bTransferOk == true)
			{
				switch(oFileTransfer.m_oLocalFile.m_bFileOperation)
				{
					case 0: //nop
						break;

					case 1: // Unpack
					{
						int iFileExistRetry = 0;
						bool bFileExists = false;

						while(bFileExists == false && iFileExistRetry < 100)
						{
							FileInfo fiFile = new FileInfo(fiLocalFile.FullName);

							if(fiFile.Exists== true)
							{
								bFileExists = true;
							}
							else
							{
								System.Threading.Thread.Sleep(10);
								iFileExistRetry++;
							}
						}

						// Unlike the upload path, extraction runs even without a send. A failed
						// extraction or a file that never appears makes the result false.
						if(bFileExists == true)
						{
							string strFileName = fiLocalFile.Name.Remove(fiLocalFile.Name.Length - fiLocalFile.Extension.Length, fiLocalFile.Extension.Length);

							Zallevia.Common.ArchivateSupport.Archivate.CArchivate oArchiv = new Zallevia.Common.ArchivateSupport.Archivate.CArchivate(strFileName, fiLocalFile.DirectoryName);
							

							if(oArchiv.ExtractFilesFromArchive(fiLocalFile.DirectoryName,"*.*",true) != null)
							{
								bTransferOk = false;
							}

							fiLocalFile.Delete();
						}
						else
						{
							bTransferOk = false;
						}

					}
					break;


					case 2: // Fatal failure
						bTransferOk = false;
					break;

					case 3: // StartProgram

						FileInfo fiStart = new FileInfo(fiLocalFileCheck.FullName);

						if(fiStart.Exists == true)
						{
							System.Diagnostics.Process.Start(fiLocalFile.FullName);
						}
					break;
				}
			}

			return bTransferOk;
		}

		/// <summary>
		/// Returns the StartAssembly attribute, or "" when no script object exists or before a
		/// script has been parsed.
		/// </summary>
		public string StartAssemblyName
		{
			get
			{
				if(this.m_oOperationScript == null) return "";
				
				return this.m_oOperationScript.m_strStartAssembly;
			}
		}
	}
}
