using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base
{
	/// <summary>
	/// Base class all other file-types inherit from
	/// </summary>
	public abstract class CV5File<TLine> where TLine : CV5Line, new()
	{
        /// <summary>
        /// The lines in this file
        /// </summary>
        protected List<TLine> _lines = new List<TLine>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lines"></param>
		protected CV5File(IEnumerable<TLine> lines)
		{
			// The sequence is copied, so later changes to the source do not affect the file; the
			// Lines setter, however, stores the given list as is.
			_lines = lines.ToList();
		}

        /// <summary>
        /// Constructor (with content-strings)
        /// </summary>
        /// <param name="lines"></param>
        public CV5File(IEnumerable<string> lines)
            : this(lines.ToList().ConvertAll<TLine>(lineContent =>
                {
                    // The new() constraint requires the parameterless line constructor; Init then
                    // supplies the content.
                    TLine result = new TLine();
                    result.Init(lineContent);
                    return result;
                }))
        {
        }
        

        /// <summary>
        /// Lines in this file
        /// </summary>
        public List<TLine> Lines
        {
            get { return _lines; }
            set { _lines = value; }
        }

		/// <summary>
		/// Collect the global-comment
		/// </summary>
		/// <returns></returns>
		public string GetGlobalComment()
		{
			string result = string.Empty;
			foreach (TLine line in getGlobalCommentLines())
			{
				CV5Line cv5Line = (CV5Line)line;
				result += cv5Line.GetComment() + "\r\n";
			}
			// Only trailing line breaks are trimmed, so empty comment lines in the middle survive;
			// each line adds "\r\n".
			return result.TrimEnd('\r','\n');
		}

        /// <summary>
        /// Convert into file-lines
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> ConvertToText()
		{
			foreach (TLine line in _lines)
			{
				yield return line.ToContentString();
			}
		}
		

		/// <summary>
		/// Write file
		/// </summary>
		/// <param name="fileName"></param>
		public void WriteToFile(string fileName)
		{
			if (System.IO.File.Exists(fileName))
			{
				// Deleted first because OpenWrite does not truncate, so a longer old file would
				// leave stale bytes at the end.
				System.IO.File.Delete(fileName);
			}

			using (FileStream fileStream = System.IO.File.OpenWrite(fileName))
			{
				// Encoding.Default is the system ANSI code page, the same as used for reading, so
				// the result depends on the machine.
				using (StreamWriter writer = new StreamWriter(fileStream, Encoding.Default))
				{
					foreach (string lineString in this.ConvertToText())
					{
						writer.WriteLine(lineString);
					}
				}
			}
		}

        /// <summary>
        /// Collect the global-comment lines
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<TLine> getGlobalCommentLines();
	}
}
