using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    using PELTELOR.ElreVia.VarDeclObject;
    using Itf.VariableExtension;
    public class VarDeclaration : IDiaVarDeclaration
    {
        private const string DeclBlockEnd = "END_VAR";

        public VarDeclarationScope Scope { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string InitValue { get; set; }

        /// <summary>
        /// Set only through SetAddress.
        /// </summary>
        public string Address { get; private set; }

        public string Value { get; set; }

        public void SetAddress(string address)
        {
            Address = address;
        }

        public string Comment
        {
            get
            {
                // Joins the stored lines with the platform newline; an empty list gives an empty
                // string.
                return string.Join(Environment.NewLine, CommentList);
            }
        }

        public VarDeclarationFlags Flags { get; set; }

        public string[] Pragmas
        {
            get
            {
                return PragmaList.Select(str => Convert2Pragma(str)).ToArray();
            }
        }

        /// <summary>
        /// Used as split characters, so CR, LF and CRLF all break lines.
        /// </summary>
        private static readonly char[] NEW_LINE = "\r\n".ToCharArray();

        public IList<string> CommentList { get; }
        public IList<string> PragmaList { get; }

        public VarDeclaration()
        {
            CommentList = new List<string>();
            PragmaList = new List<string>();
        }

        /// <summary>
        /// Lists the set flags by enum name in the order Constant, Persistent, Retain;
        /// Constant|Retain gives "Constant,Retain". The trailing comma is trimmed, and no flags
        /// gives an empty string.
        /// </summary>
        public string GetFlagsFormatText()
        {
            StringBuilder strBuilder = new StringBuilder();
            if (Flags.HasFlag(VarDeclarationFlags.Constant))
            {
                strBuilder.Append(string.Format("{0},", VarDeclarationFlags.Constant));
            }
            if (Flags.HasFlag(VarDeclarationFlags.Persistent))
            {
                strBuilder.Append(string.Format("{0},", VarDeclarationFlags.Persistent));
            }
            if (Flags.HasFlag(VarDeclarationFlags.Retain))
            {
                strBuilder.Append(string.Format("{0},", VarDeclarationFlags.Retain));
            }

            return strBuilder.ToString().TrimEnd(',');
        }

        private string GetDeclAddress()
        {
            string declAddress = string.Empty;
            if (Address != null && Address.Length > 0)
            {
                // An empty or null address adds nothing to the declaration line.
                declAddress = string.Format(CultureInfo.InvariantCulture, " AT {0}", Address);
            }
            return declAddress;
        }

        private string GetDeclInitValue()
        {
            string initValue = string.Empty;
            if (InitValue != null && InitValue.Length > 0)
            {
                initValue = string.Format(CultureInfo.InvariantCulture, " := {0}", InitValue);
            }
            return initValue;
        }

        private string GetDeclBlockStart()
        {
            // The header is the scope's enum name, followed by keywords in the order CONSTANT,
            // RETAIN, PERSISTENT, unlike GetFlagsFormatText.
            var strDeclBlockStart = Scope.ToString();

            // Flags
            if ((((int)Flags) & (int)VarDeclarationFlags.Constant) != 0)
            {
                strDeclBlockStart += " CONSTANT";
            }
            if ((((int)Flags) & (int)VarDeclarationFlags.Retain) != 0)
            {
                strDeclBlockStart += " RETAIN";
            }
            if ((((int)Flags) & (int)VarDeclarationFlags.Persistent) != 0)
            {
                strDeclBlockStart += " PERSISTENT";
            }
            return strDeclBlockStart;
        }

        private string GetDeclPragmas()
        {
            if (PragmaList.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                foreach (string pragma in PragmaList)
                {
                    strBuilder.Append("\t{");
                    strBuilder.Append(pragma);
                    strBuilder.Append("}\n");
                }
                return strBuilder.ToString();
            }
            return string.Empty;
        }

        private string GetDeclComment()
        {
            if (CommentList.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                foreach (string comment in CommentList)
                {
                    // Each stored line becomes its own indented // line.
                    strBuilder.AppendFormat(CultureInfo.InvariantCulture, "\t// {0}\n", comment);
                }
                return strBuilder.ToString();
            }
            return string.Empty;
        }

        public string ToString(bool bWithBlock)
        {
            StringBuilder strBuilder = new StringBuilder();
            // The output always starts with a newline, even without the block.
            strBuilder.Append("\n");

            if (bWithBlock)
            {
                strBuilder.Append(GetDeclBlockStart());
                strBuilder.Append("\n");
            }

            string strDeclComment = GetDeclComment();
            if (!string.IsNullOrEmpty(strDeclComment))
            {
                strBuilder.Append(strDeclComment);
            }

            string strDeclPragma = GetDeclPragmas();
            if (!string.IsNullOrEmpty(strDeclPragma))
            {
                strBuilder.Append(strDeclPragma);
            }

            string strDeclAddress = GetDeclAddress();
            string strInitValue = GetDeclInitValue();
            // With Name "x", no address, Type "INT" and InitValue "5", this line is "\tx: INT :=
            // 5;".
            strBuilder.AppendFormat(CultureInfo.InvariantCulture, "\t{0}{1}: {2}{3};",
                Name, strDeclAddress, Type, strInitValue);

            // Only when a header was written is the block closed, so the output stays balanced.
            if (bWithBlock)
            {
                strBuilder.Append("\n");
                strBuilder.Append(DeclBlockEnd);
            }

            return strBuilder.ToString();
        }

        private void InternalAddComment(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // Trailing whitespace is removed and at most one leading space is dropped: "  a  " is
            // stored as " a".
            text = text.TrimEnd();
            if (text[0] == ' ')
            {
                CommentList.Add(text.Substring(1));
            }
            else
            {
                CommentList.Add(text);
            }
        }

        public void AddComment(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // Splitting with RemoveEmptyEntries drops the empty piece between CR and LF, and
            // InternalAddComment skips whitespace-only lines.
            Array.ForEach(text.Split(NEW_LINE, StringSplitOptions.RemoveEmptyEntries),
                str => InternalAddComment(str));
        }

        public void SetComment(string comment)
        {
            // Replaces every stored line; a null or empty comment just clears the list.
            CommentList.Clear();

            if (!string.IsNullOrEmpty(comment))
            {
                Array.ForEach(comment.Split(NEW_LINE, StringSplitOptions.RemoveEmptyEntries),
                    str => InternalAddComment(str));
            }
        }

        private void InternalAddPragma(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // trim {}
            if (text.Length >= 2 && text[0] == '{' && text[text.Length - 1] == '}')
            {
                // One pair of outer braces is stripped, so "{attr}" is stored as "attr".
                text = text.Substring(1, text.Length - 2);
            }

            // Any remaining closing braces become spaces, so the stored text cannot close the
            // brace added on output; "a}}" ends as "a".
            text = text.Replace('}', ' ').Trim();
            if (text.Length > 0)
            {
                PragmaList.Add(text);
            }
        }

        public void AddPragma(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            Array.ForEach(text.Split(NEW_LINE, StringSplitOptions.RemoveEmptyEntries),
                str => InternalAddPragma(str));
        }

        public void SetPragmas(string pragmas)
        {
            PragmaList.Clear();

            if (!string.IsNullOrEmpty(pragmas))
            {
                Array.ForEach(pragmas.Split(NEW_LINE, StringSplitOptions.RemoveEmptyEntries),
                    str => InternalAddPragma(str));
            }
        }

        public static string Convert2Pragma(string str)
        {
            return "{" + str + "}";
        }
    }
}
