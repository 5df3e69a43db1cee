using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Unpacks a downloaded zip held in memory. An archive with one file is written to the given
/// path; with more files, each is written under the folder of that path by its name in the
/// archive.
/// </summary>
public class CZipFile
{
	/// <summary>
	/// Returns the error text, or an empty string when every file was written.
	/// </summary>
	public string in_memory(byte[] data, string strOutPath)
	{
		try
		{
			using (ZipFile zip = new ZipFile(new MemoryStream(data)))
			{
				List<ZipEntry> lstFiles = new List<ZipEntry>();
				foreach (ZipEntry entry in zip)
				{
					if (entry.IsFile)
					{
						lstFiles.Add(entry);
					}
				}

				string strFolder = Path.GetDirectoryName(strOutPath);

				for (int i = 0; i < lstFiles.Count; i++)
				{
					string strPath = (lstFiles.Count == 1) ? strOutPath : Path.Combine(strFolder, lstFiles[i].Name);

					string strDir = Path.GetDirectoryName(strPath);
					if (!string.IsNullOrEmpty(strDir))
					{
						Directory.CreateDirectory(strDir);
					}

					using (Stream input = zip.GetInputStream(lstFiles[i]))
					using (FileStream output = File.Create(strPath))
					{
						input.CopyTo(output);
					}
				}
			}
		}
		catch (Exception e)
		{
			return e.Message;
		}

		return string.Empty;
	}
}
