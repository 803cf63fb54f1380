namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Reference to an expandable IEC variable inside the program text.
    /// </summary>
    public class GVarRef
    {
        public GVarRef(long nPos_, short nLength_, string stVarname_)
        {
            nPos = nPos_;
            nLength = nLength_;
            stVarname = stVarname_;
        }

        public readonly long nPos;
        /// <summary>
        /// Length excludes the two '$' delimiters.
        /// </summary>
        public readonly short nLength;
        public readonly string stVarname;
    }
}
