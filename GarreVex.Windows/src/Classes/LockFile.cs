/*
 * Keeps an exclusive handle on a lock file in a folder under the user's local application data
 * folder, so that a second holder can be detected. CheckLockFile opens or creates the file with
 * FileShare.None and keeps the stream in the static fs field. Any exception, such as another
 * process already holding the file, makes it return false. DeleteLockFile closes that stream
 * before deleting the file, since the open handle would otherwise block the delete.
 */
using System;
using System.IO;

namespace GarreVex.Windows.Classes
{
	public static class LockFile
	{
		public static FileStream fs;
		public static string PathToLockFile
		{
			get
			{
				return Path.Combine(PathToLockDir, "LockFile.lock");
			}
		}
		public static string PathToLockDir
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyraTor");
			}
		}
		public static bool CheckLockFile()
		{
			try
			{
				if (File.Exists(PathToLockFile))
				{
					fs = new FileStream(PathToLockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
				}
				else
				{
					if (!Directory.Exists(PathToLockDir))
						Directory.CreateDirectory(PathToLockDir);

					fs = new FileStream(PathToLockFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		public static void DeleteLockFile()
		{
			if (File.Exists(PathToLockFile))
			{
				try
				{
					if (fs != null)
						fs.Close();
					File.Delete(PathToLockFile);
				}
				catch
				{
				}
			}
		}

		public static void StartLockFile()
		{
		}
	}
}
