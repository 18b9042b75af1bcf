/*
 * Static helpers read, write and delete named values under one per-user registry key. They also
 * find the program registered to open http addresses.
 */
using System;
using Microsoft.Win32;

namespace PSPPhoto
{
	public class myRegistry
	{
		private const string keyPath = "Software\\RenviTra\\Photo Formatter";

		/// <summary>
		/// The result is null both when the key does not exist and when the value is absent.
		/// </summary>
		public static object getKey(string name)
		{
			RegistryKey k = Registry.CurrentUser.OpenSubKey(keyPath);
			if (k == null)
			{
				return null;
			}
			object val = k.GetValue(name);
			k.Close();
			return val;
		}

		public static void setKey(string name, object val)
		{
			RegistryKey k = Registry.CurrentUser.CreateSubKey(keyPath);
			k.SetValue(name, val);
			k.Close();
		}

		/// <summary>
		/// Passing false means a value that is not there is ignored rather than raising an
		/// exception.
		/// </summary>
		public static void deleteKey(string name)
		{
			RegistryKey k = Registry.CurrentUser.CreateSubKey(keyPath);
			k.DeleteValue(name, false);
			k.Close();
		}

		public static string getDefaultBrowser()
		{
			//the program that opens http addresses, without quotes or arguments
			RegistryKey k = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command");
			string command = k.GetValue("").ToString().Trim();
			k.Close();
			// A quoted path ends at the next quote. For "b.exe" "%1", that quote is at index 6, so
			// Substring(1, 5) gives b.exe. An unquoted command ends at its first space.
			if (command.StartsWith("\""))
			{
				return command.Substring(1, command.IndexOf("\"", 1) - 1);
			}
			int space = command.IndexOf(" ");
			if (space < 0)
			{
				return command;
			}
			return command.Substring(0, space);
		}
	}
}
