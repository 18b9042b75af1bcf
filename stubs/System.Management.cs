// Stand-in for Windows' WMI (System.Management), which Mono only declares: built in where the OS isn't Windows.
// It answers what Form1 asks of win32_logicaldisk: the drive letter that PSP_DRIVE names (PSP_DRIVE=e) is a
// removable drive (DriveType 2), a PSP in USB mode, whose FreeSpace is that of the working directory's file system,
// where Mono resolves a path such as e:\PSP; other letters have no disk, and every value of theirs is null.
using System;
using System.IO;

namespace System.Management
{
	public class ManagementObject
	{
		private string driveLetter;

		public ManagementObject(string path)
		{
			//win32_logicaldisk.deviceid="X:"
			driveLetter = path.Substring(path.IndexOf("\"") + 1, 1);
		}

		public object this[string propertyName]
		{
			get
			{
				string pspDrive = Environment.GetEnvironmentVariable("PSP_DRIVE");
				if (pspDrive == null || pspDrive.ToLower() != driveLetter.ToLower())
				{
					return null;
				}
				if (propertyName == "DriveType")
				{
					return (uint) 2;
				}
				if (propertyName == "FreeSpace")
				{
					return (ulong) new DriveInfo(Directory.GetCurrentDirectory()).AvailableFreeSpace;
				}
				throw new ManagementException();
			}
		}
	}

	public class ManagementException : SystemException
	{
	}
}
