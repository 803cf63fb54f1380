/*
 * Turns a path or file URI into a local path, or returns the input unchanged when it is empty or
 * cannot be parsed as an absolute URI.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	abstract class Common
	{
		public static string NormalizePath(string stPath)
		{
			bool isValid = false;
			return NormalizePath(stPath, out isValid);
		}
		
		public static string NormalizePath(string stPath, out bool bIsValid)
		{
			try
			{
				if (string.IsNullOrEmpty(stPath))
				{
					bIsValid = false;
					return stPath;
				}

				// A URI that parses but is not a file URI still counts as valid and is returned as
				// given.
				bIsValid = true;
				//remove leading "file:///"
				Uri uri = new Uri(stPath);
				if(uri.IsFile)
					return uri.LocalPath;
			}
			catch
			{
				//ignore errors
				bIsValid = false;
			}

			return stPath;
		}
	}
}
