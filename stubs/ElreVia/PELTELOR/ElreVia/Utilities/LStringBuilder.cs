// Stand-in of the host (IDE core) type LStringBuilder: a plain replacement so the parts compile and run; not the real host.
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's string builder: a plain wrapper of StringBuilder.</summary>
    public class LStringBuilder
    {
        readonly StringBuilder _sb;

        public LStringBuilder()
        {
            _sb = new StringBuilder();
        }

        /// <summary>The character at the index.</summary>
        public char this[int nIndex]
        {
            get { return _sb[nIndex]; }
            set { _sb[nIndex] = value; }
        }

        public LStringBuilder Insert(int nIndex, string stText)
        {
            _sb.Insert(nIndex, stText);
            return this;
        }

        /// <summary>A builder that starts with the text.</summary>
        public LStringBuilder(string stText)
            : this()
        {
            Append(stText);
        }

        /// <summary>A builder with room for the number of characters given.</summary>
        public LStringBuilder(int nCapacity)
        {
            _sb = new StringBuilder(nCapacity);
        }

        public int Length
        {
            get { return _sb.Length; }
            set { _sb.Length = value; }
        }

        public LStringBuilder Append(string stText)
        {
            _sb.Append(stText);
            return this;
        }

        public LStringBuilder Append(char c)
        {
            _sb.Append(c);
            return this;
        }

        /// <summary>Appends the characters (as StringBuilder does; 147's memory view appends its text column so).</summary>
        public LStringBuilder Append(char[] value)
        {
            _sb.Append(value);
            return this;
        }

        public LStringBuilder Append(object value)
        {
            _sb.Append(value);
            return this;
        }

        public LStringBuilder AppendLine()
        {
            return Append(System.Environment.NewLine);
        }

        public LStringBuilder AppendLine(string stText)
        {
            return Append(stText).AppendLine();
        }

        public LStringBuilder AppendFormat(string stFormat, params object[] args)
        {
            _sb.AppendFormat(stFormat, args);
            return this;
        }

        public LStringBuilder Remove(int nStartIndex, int nLength)
        {
            _sb.Remove(nStartIndex, nLength);
            return this;
        }

        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}
