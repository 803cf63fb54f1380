using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	internal static	class	Utilities
	{
		/// <summary>
		/// Destination folders are created as needed; copying fails on the first file that already
		/// exists at the target, leaving earlier copies in place.
		/// </summary>
		internal static void CopyDirectory(string sourceDirName, string destinationDirName, bool copySubDirs)
		{
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);
			DirectoryInfo destinationDir = new DirectoryInfo(destinationDirName);

			// If the source directory does not exist, throw an exception.
			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException(Strings.Error_SourceDirectoryDoesNotExistOrCouldNotBeFound + dir.FullName);
			}

			// If the destination directory does not exist, create it.
			if (!destinationDir.Exists)
			{
				destinationDir.Create();
			}

			// Get the file contents of the directory to copy.
			DirectoryInfo[] dirs = dir.GetDirectories();
			FileInfo[] files = dir.GetFiles();
			foreach (FileInfo file in files)
			{
				// Create the path to the new copy of the file.
				string temppath = Path.Combine(destinationDir.FullName, file.Name);

				// Copy the file.
				file.CopyTo(temppath, false);
			}

			// If copySubDirs is true, copy the subdirectories.
			if (copySubDirs)
			{
				// Subfolders are copied only when copySubDirs is set, and the flag is passed down
				// so the whole tree is copied.
				foreach (DirectoryInfo subdir in dirs)
				{
					// Create the subdirectory.
					string temppath = Path.Combine(destinationDir.FullName, subdir.Name);

					// Copy the subdirectories.
					CopyDirectory(subdir.FullName, temppath, copySubDirs);
				}
			}
		}

		/// <summary>
		/// Scripts that do not implement ITestScript3 are left unchanged.
		/// </summary>
		public static void RemovePin(this ITestScript script)
		{
			if(script is ITestScript3)
			{
				(script as ITestScript3).Pinned = false;
			}
		}
	}
}
