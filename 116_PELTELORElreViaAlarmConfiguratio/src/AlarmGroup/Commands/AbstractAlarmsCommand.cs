/*
 * Shared base for alarm-group context menu commands that work with files. It fixes a field
 * delimiter, an error marker and a detail-section column count, and offers a syntactic path check.
 * It also keeps a last used file path per key under one sub key of the user profile option
 * storage.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal abstract class AbstractAlarmsCommand : Common.Commands.AbstractContextMenuCommand
	{
		private const string SUB_KEY = "{51E3DCF5-DF6D-4AE7-B171-5320AA685771}";
		protected const int COUNT_COLUMNS_DETAIL_SECTION = 6;

		protected static readonly string DELIMITER = ";";
		protected static readonly string ERROR_TOKEN = "!!ERROR!!";

		/// <summary>
		/// Null, blank or invalid-character paths fail at once; any other path counts as valid only
		/// if the three Path calls below throw nothing.
		/// </summary>
		protected bool IsSyntacticallyValidPath(string stFilePath)
		{
			bool bIsSyntacticallyValidPath = false;

			if (stFilePath == null ||
					String.Empty == stFilePath.Trim() ||
				-1 != stFilePath.IndexOfAny(Path.GetInvalidPathChars()))
				bIsSyntacticallyValidPath = false;
			else
			{
				try
				{
					string stDrive = Path.GetExtension(stFilePath);
					string stDirectory = Path.GetFileName(stFilePath);
					string stFile = Path.GetDirectoryName(stFilePath);

					bIsSyntacticallyValidPath = true;
				}
				catch
				{
					bIsSyntacticallyValidPath = false;
				}
			}

			return bIsSyntacticallyValidPath;
		}

		protected static string GetLastFilePath(string stKey)
		{
			if (OptionKey.HasValue(stKey, typeof(string)))
				return (string)OptionKey[stKey];

			return String.Empty;
		}

		protected static void SetLastFilePath(string stKey, string stValue)
		{
			OptionKey[stKey] = stValue;
		}

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProfile).CreateSubKey(SUB_KEY); }
		}
	}
}
