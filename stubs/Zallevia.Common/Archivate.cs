// Stand-in for the host application's library Zallevia.Common (archive support): unpacks a ZIP
// archive with the framework's System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Zallevia.Common.ArchivateSupport.Archivate
{
	/// <summary>An archive file named strArchiveName (without extension) in strDirectory.</summary>
	public class CArchivate
	{
		private readonly string m_strArchiveName;
		private readonly string m_strDirectory;

		public CArchivate(string strArchiveName, string strDirectory)
		{
			m_strArchiveName = strArchiveName;
			m_strDirectory = strDirectory;
		}

		/// <summary>Extracts the entries whose file name matches strPattern (wildcards * and ?) into
		/// strTargetDirectory, keeping their relative paths; bOverwrite replaces existing files.
		/// Returns null on success, else the error message.</summary>
		public string ExtractFilesFromArchive(string strTargetDirectory, string strPattern, bool bOverwrite)
		{
			try
			{
				string[] astrFiles = Directory.GetFiles(m_strDirectory, m_strArchiveName + ".*");
				if (astrFiles.Length == 0)
					return "Archive " + Path.Combine(m_strDirectory, m_strArchiveName) + " not found";

				// "*.*" matches names without a dot too, as on Windows
				string strWildcard = (strPattern == "*.*") ? "*" : strPattern;
				Regex oPattern = new Regex("^" + Regex.Escape(strWildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
				string strTargetRoot = Path.GetFullPath(strTargetDirectory);
				using (ZipArchive oZip = ZipFile.OpenRead(astrFiles[0]))
				{
					foreach (ZipArchiveEntry oEntry in oZip.Entries)
					{
						if (oEntry.Name.Length == 0) continue; // directory entry
						if (!oPattern.IsMatch(oEntry.Name)) continue;

						string strTarget = Path.GetFullPath(Path.Combine(strTargetRoot, oEntry.FullName.Replace('\\', '/')));
						if (!strTarget.StartsWith(strTargetRoot, StringComparison.OrdinalIgnoreCase))
							return "Entry " + oEntry.FullName + " lies outside the target directory";
						if (File.Exists(strTarget) && !bOverwrite) continue;

						Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
						oEntry.ExtractToFile(strTarget, true);
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}
	}
}
