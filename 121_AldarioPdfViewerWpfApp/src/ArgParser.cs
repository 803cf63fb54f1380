/*
 * Turns command-line arguments into an optional file path, an optional search term and a validity
 * flag. ParseArgs resets and sets all three properties, so read them only after calling it.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Aldario.PdfViewer.WpfApp
{
	internal class ArgParser
	{
		/// <summary>
		/// There must be at least one character after "search=", so "search=" alone gives a null
		/// term, which is invalid.
		/// </summary>
		private static readonly Regex _REGEX_ARG_SEARCH_TERM = new Regex("^search=(.+)$");

		public string ArgFilePath { get; private set; }
		public string ArgSearchTerm { get; private set; }
		
		public bool ArgsValid { get; private set; }

		public void ParseArgs(string[] args)
		{
			ArgsValid = false;

			string parsedFilePath = null;
			string parsedSearchTerm = null;

			if (args != null)
			{
				if (args.Length != 0)
				{
					// With three or more arguments, args[1] must be "search=<term>" and args[2] is
					// the path. args[0] and any later arguments are not read. For example, {"x",
					// "search=foo bar", "a.pdf"} gives the term "foo bar" and the path "a.pdf".
					if (args.Length > 2)
					{
						parsedSearchTerm = parseSearchTerm(args[1]);
						parsedFilePath = parseFilePath(args[2]);

						ArgsValid = isValidSearchTerm(parsedSearchTerm) && isValidFilePath(parsedFilePath);
					}
					else
					{
						parsedFilePath = parseFilePath(args[0]);

						ArgsValid = isValidFilePath(parsedFilePath); 
					}
				}
				else
				{
					// No arguments means starting without a file, which counts as valid.
					ArgsValid = true;
				}
			}
			else
			{
				ArgsValid = true;
			}

			ArgFilePath = parsedFilePath;
			ArgSearchTerm = parsedSearchTerm;
		}

		private static bool isValidFilePath(string filePath)
		{
			try
			{
				// The result is discarded. The call only serves to throw on a null or malformed
				// path, which makes the path invalid.
				Path.GetFullPath(filePath);

				return true;
			}
			catch
			{
				return false;
			}
		}

		private static string parseSearchTerm(string arg)
		{
			Match match = _REGEX_ARG_SEARCH_TERM.Match(arg);

			if (match.Success)
			{
				return match.Groups[1].Value;
			}
			else
			{
				return null;
			}
		}

		private static string parseFilePath(string arg)
		{
			return arg;
		}

		private static bool isValidSearchTerm(string searchTerm)
		{
			return !string.IsNullOrWhiteSpace(searchTerm);
		}
	}
}
