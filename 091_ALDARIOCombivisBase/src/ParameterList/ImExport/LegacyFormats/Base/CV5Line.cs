namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Only used for IMPORT!
    ///
    /// For import of CV5 files we need to parse the file line by line.
    /// But a line can have a lot of different different contents and be parameters of differents devices.
    /// So some of this content is retrieved in the deriving classes.
    ///
    /// Possible values:
    ///   Define parameter               :"1001,FF,9;bla bla"
    ///   Define setting                 :"1051;bla bla"
    ///   Define delay time              :"-1,251,5; whatever"
    ///   Define comment                 :";bla bla"
    ///   Define empty line              :""
    /// </summary>
    public abstract class CV5Line
    {
        /// <summary>
        /// Gets the parameter address as string, in case of delay or empty line, the returned strings must be "-1"
        /// </summary>
        /// <returns>the parameter address as string</returns>
        protected abstract string getParameterAddressString();

        /// <summary>
        /// Gets the setcode as string, in case of delay or empty line, the returned string must be ""
        /// </summary>
        /// <returns>the setcode as string</returns>
        protected abstract string getSetCodeString();

        protected string _content = string.Empty;

        protected CV5Line()
        {
        }

        protected CV5Line(string content)
        {
            this.Init(content);
        }

        /// <summary>
        /// Initialize the helper with a new content
        /// </summary>
        /// <param name="content">content to parse</param>
        public void Init(string content)
        {
            // Leading and trailing whitespace is dropped here, so every later split, part lookup
            // and comment extraction works on the trimmed text. A null content throws at this
            // point.
            this._content = content.Trim();
        }

        protected static string getCommentForEntry(IParameterListEntry parameter)
        {
            return parameter.Comment;
        }

        /// <summary>
        /// Maps a list entry to the CV5 set code. In CANopen mode the sub-index is written instead.
        /// Set code 256 becomes 0 (active set) and 512 becomes -1 (indirect set), which matches
        /// IsActiveSet and IsIndirectSet. Entries that are not parameters get the value the caller
        /// passes in.
        /// </summary>
        protected static int getSetCodeForEntry(IParameterListEntry entry, int setCodeForDelayOrEmptyLine)
        {
            var paraEntry = entry as IDefaultParameterListEntry;
            if (paraEntry != null)
            {
                if (paraEntry.UseCANopenMode)
                {
                    return paraEntry.SubIndex;
                }

                switch (paraEntry.SetCode)
                {
                    case 256:  return 0;
                    case 512:  return -1;
                    default:   return paraEntry.SetCode;
                }
            }

            return setCodeForDelayOrEmptyLine;
        }
        /// <summary>
        /// Gets a list of all parts of this cv5-line
        /// </summary>
        /// <returns>Every item in this list is a part of the cv5-line</returns>
        protected List<string> splitContent()
        {
            // Commas and semicolons both act as separators, so any commas inside the comment text
            // become extra parts. For "1001,FF,9;a,b" the parts are 1001, FF, 9, a, b.
            var result = _content.Split(new char[] { ',', ';' }).ToList();
            for (int i = 0; i < result.Count; ++i)
            {
                result[i] = result[i].Trim();
            }
            return result;
        }

        /// <summary>
        /// Get a part of this cv5-line
        /// </summary>
        /// <param name="index">the index of the part</param>
        /// <returns>the part or an empty string, if the cv5-line contains no part at the index</returns>
        protected string getContentPart(int index)
        {
            // The line is split again on every call. An index past the end gives an empty string,
            // never an exception.
            List<string> parts = splitContent();
            if (parts.Count > index)
            {
                return parts[index];
            }
            return string.Empty;
        }

        public virtual bool IsCANopenMode()
        {
            return false;
        }

        /// <summary>
        /// Gets the parameter address
        /// </summary>
        /// <returns>the parameter address as int</returns>
        public int GetParameterAddress()
        {
            // int.Parse throws on an empty or non-numeric part, so the derived class must return
            // "-1" for delays and empty lines, as its contract states.
            return int.Parse(getParameterAddressString());
        }

        /// <summary>
        /// Gets the setcode
        /// </summary>
        /// <returns>the setcode as int or -1 for an indirect setting</returns>
        public int GetSetCode()
        {
            // This throws when the set-code string is empty, so it must not be called for lines
            // whose set-code string is "".
            return int.Parse(getSetCodeString());
        }

        /// <summary>
        /// Gets a value indicating whether the parameter line defines an indirect set
        /// </summary>
        /// <returns>true, if its an indirect set, else false</returns>
        public bool IsIndirectSet()
        {
            // Set code -1 counts as indirect only outside CANopen mode, because in CANopen mode
            // the same field holds a sub-index.
            return (!IsCANopenMode()) && (GetSetCode() == -1);
        }

        /// <summary>
        /// Gets a value indicating whether the parameter line is defines a active set
        /// </summary>
        /// <returns>true, if its a active set, else false</returns>
        public bool IsActiveSet()
        {
            return (!IsCANopenMode()) && (GetSetCode() == 0);
        }

        /// <summary>
        /// Gets the direct setcode
        /// </summary>
        /// <returns>the direct setcode as byte</returns>
        public byte GetDirectSetCode()
        {
            // Only the explicit set numbers remain at this point. The byte cast truncates values
            // above 255 without any check.
            if (IsCANopenMode() || IsActiveSet() || IsIndirectSet())
            {
                throw new InvalidOperationException("Direct setcode is not available!");
            }
            else
            {
                return (byte)GetSetCode();
            }
        }

        /// <summary>
        /// Returns the comment of the parameter
        /// </summary>
        /// <returns>Parameter comment</returns>
        public string GetComment()
        {
            //check if comment exists...
            if (_content.Contains(";"))
            {
                //...if comment exists, substring everything after the comment mark ';' or the comment
                int startOfComment = _content.IndexOf(';');
                // Only the text after the first ';' is returned, without trimming. For "1051;
                // note" the result is " note".
                return _content.Substring(startOfComment + 1, _content.Length - startOfComment - 1);
            }
            //no comment- reurn empty string
            return string.Empty;
        }

        /// <summary>
        /// Get the raw content of the cv5-line for reexport with only potential modified annotation
        /// </summary>
        /// <returns>the raw content</returns>
        public string ToContentString()
        {
            return _content;
        }
    }
}
