/*
 * Static wrappers that pass straight through to System.IO File and Directory calls; errors surface
 * as those calls' exceptions.
 */
using System;
using System.IO;

namespace TaldeVex.Core.Tools
{
	public class FileUtils
	{
		public FileUtils ()
		{
		}
		
		public static byte[] ReadFile(string filePath)
		{
			return File.ReadAllBytes(filePath);
		}
		
		public static void DeleteFile(string filePath)
		{
			File.Delete(filePath);
		}

		public static bool ExistsFile(string filePath)
		{
			return File.Exists(filePath);
		}

		public static void DeleteDirectory(string directoryPath)
		{
			// Recursive: removes all contents as well.
			Directory.Delete(directoryPath, true);
		}

		public static bool ExistsDirectory(string directoryPath)
		{
			return Directory.Exists(directoryPath);
		}

		public static void CreateDirectory(string directoryPath)
		{
			Directory.CreateDirectory(directoryPath);
		}

		public static DateTime GetLastModificationDate(string filePath)
		{
			// Returns local time, not UTC.
			return File.GetLastWriteTime(filePath);
		}

		public static string[] GetFiles(string directoryPath)
		{
			return Directory.GetFiles(directoryPath);
		}
	}
}
