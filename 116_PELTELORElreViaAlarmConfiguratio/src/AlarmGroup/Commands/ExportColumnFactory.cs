/*
 * Turns export column descriptions into IExportColumn objects. Fixed columns come from an enum
 * value, message columns from a message number and a language, and detail-section columns from an
 * index. Header tokens read as text go through the last overload, which first tries an exact enum
 * name, then the "Details<n>" and "Message..." text forms. If none of these match, it falls back
 * to an UndefinedExportColumn, so that overload never returns null. One lazily created instance is
 * shared through Instance.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	sealed class ExportColumnFactory
	{
		#region Singleton
		private static ExportColumnFactory s_Instance;
		
		internal static ExportColumnFactory Instance
		{
			get
			{ 
				// The instance is created on first access and reused after that.
				if(s_Instance == null)
				{
					s_Instance = new ExportColumnFactory();
				}
				return s_Instance;
			}
		}

		private ExportColumnFactory()
		{}
		#endregion

		internal IExportColumn CreateInstance(EExportColumns eExportColumn)
		{
			return new SimpleExportColumn(eExportColumn);
		}

		internal IExportColumn CreateInstance(int iWhichMessage, string stLanguage)
		{
			return new MessageExportColumn(iWhichMessage, stLanguage);
		}

		internal IExportColumn CreateInstance(int iIndexOfDetailColumn)
		{
			return new DetailsSectionExportColumn(iIndexOfDetailColumn);
		}

		internal IExportColumn CreateInstance(string stHeaderToken, int iCountColumnsDetailSection)
		{
			IExportColumn retval = null;

			try
			{
				// Enum.Parse throws ArgumentException for a token that is no enum name. That
				// exception is swallowed below, so retval stays null and the text forms are tried
				// instead.
				EExportColumns eExportColumn = (EExportColumns)Enum.Parse(typeof(EExportColumns), stHeaderToken);

				if(EExportColumns.Message == eExportColumn)
				{
					retval = new MessageExportColumn(1, "");
				}
				else
				{
					retval = new SimpleExportColumn(eExportColumn);

					// Text1 to Text9 become message columns. Text1 maps to message 2, and each
					// later enum value maps one higher, so the plain Message column keeps number
					// 1.
					if((EExportColumns.Text1 <= eExportColumn) && (EExportColumns.Text9 >= eExportColumn))
					{
						retval = new MessageExportColumn(2 + (int)eExportColumn - (int)EExportColumns.Text1, "");
					}
				}
			}
			catch(ArgumentException)
			{}

			if(retval == null)
			{
				string stDetailsHeader = EExportColumns.Details.ToString();
				string stMessageHeader = EExportColumns.Message.ToString();
				// Example: with iCountColumnsDetailSection 5, "Details3" gives detail column 3.
				// "Details0", "Details6" or "DetailsX" leave retval null and end as undefined.
				if(stHeaderToken.StartsWith(stDetailsHeader))
				{
					string stPostfix = stHeaderToken.Substring(stDetailsHeader.Length);
					int iPostfix = 0;
					if((int.TryParse(stPostfix, out iPostfix)) && ((1 <= iPostfix) && (iPostfix <= iCountColumnsDetailSection)))
					{
						retval = new DetailsSectionExportColumn(iPostfix);
					}
				}
				else if(stHeaderToken.StartsWith(stMessageHeader))
				{
					string stPostfix = stHeaderToken.Substring(stMessageHeader.Length);
					int iPostfix = -1;
					// Suffix forms: "Message" gives message 1, "Message4" gives message 4, and
					// "Message_en" gives message 1 in language "en".
					if(string.Empty.Equals(stPostfix))
					{
						retval = new MessageExportColumn(1, "");
					} 
					else if(int.TryParse(stPostfix, out iPostfix))
					{
						retval = new MessageExportColumn(iPostfix, "");
					}
					else if(stPostfix.StartsWith("_"))
					{
						string stLanguageOnly = stPostfix.Substring(1);
						retval = new MessageExportColumn(1, stLanguageOnly);
					}
					else
					{
						string[] arrayStrings = stPostfix.Split('_');
						// Only a number and a language joined by exactly one underscore are
						// accepted. "3_de" gives message 3 in "de", while "3_de_x" or "x_de" fall
						// through to undefined.
						if((null != arrayStrings) && (2 == arrayStrings.Length) && (int.TryParse(arrayStrings[0], out iPostfix)))
						{		
							retval = new MessageExportColumn(iPostfix, arrayStrings[1]);
						}
					}
				}
			}

			if(retval == null)
			{
				// The undefined column keeps the unmatched token.
				retval = new UndefinedExportColumn(stHeaderToken);
			}

			return retval;
		}
	}
}
