/*
 * Holds the comment of a user-defined structured type, together with one child comment per member,
 * keyed by member name. BuildChildComment parses the stored ChildrenContent text into name/text
 * pairs and splits each text into its own comment and a nested child part. It then has the comment
 * service create a child comment object for each given member. Once built, IsUptodate suppresses
 * rebuilding; the constructor starts it as false. FormatChildComment writes the children back as
 * comma-separated name(text) entries. Before the first build, GetChildBy returns null and
 * GetChildren returns an empty dictionary.
 */
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;


namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{

    internal class IECStructuredComment: IECComment, IIECStructuredComment
    {
        private System.Collections.Generic.Dictionary<string, IIECComment> _children;

        /// <summary>
        /// A null type throws ArgumentNullException. The comment texts themselves are handled by
        /// the base constructor.
        /// </summary>
        public IECStructuredComment(IIECComment parent, IUserdefType type, string comment, string childComment) : base(parent, type, comment, childComment)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException(nameof(type));
            }

            IsUptodate = false;
        }

        public override void BuildChildComment(IIdentifierInfo[] childElements, IPrecompileScope pcs)
        {
            if (IsUptodate)
            {
                return;
            }

            // The children dictionary is replaced on each build. A member name that appears twice
            // in childElements would make Add throw.
            _children = new System.Collections.Generic.Dictionary<string, IIECComment>();
            System.Collections.Generic.Dictionary<string, string> childComments = GetChildComments(ChildrenContent);

            foreach (IIdentifierInfo info in childElements)
            {
                // Members that have no entry in the stored text get an empty comment, but a child
                // object is still created for them.
                string str = childComments.ContainsKey(info.Name) ? childComments[info.Name] : string.Empty;
                string actualComment = string.Empty;
                string actualChildComment = string.Empty;

                if (!string.IsNullOrEmpty(str))
                {
                    Utility.ParseFullComment(str, out actualComment, out actualChildComment);
                }
                // Keywords are restored even when the parsed comment is empty.
                actualComment = Utility.RestoreKeywords(actualComment);
                IIECComment iecComment = APEnvironment.CommentService.CreateIECComment(this, info.Type, actualComment, actualChildComment);
                _children.Add(info.Name, iecComment);
            }

            IsUptodate = true;
        }

        private System.Collections.Generic.Dictionary<string, string> GetChildComments(string childComment)
        {
            if (string.IsNullOrEmpty(childComment))
            {
                return new System.Collections.Generic.Dictionary<string, string>();
            }
            return Utility.GetCommentDictionary(childComment);
        }

        public IIECComment GetChildBy(string name)
        {
            if (_children == null || !_children.ContainsKey(name))
            {
                return null;
            }

            return _children[name];
        }

        public System.Collections.Generic.Dictionary<string, string> GetChildren()
        {
            System.Collections.Generic.Dictionary<string, string> actualComments = new System.Collections.Generic.Dictionary<string, string>();

            if (_children == null)
            {
                return actualComments;
            }

            foreach (var child in _children)
            {
                // Reports each child's Content rather than the formatted text that
                // FormatChildComment uses.
                actualComments.Add(child.Key, child.Value.Content);
            }

            return actualComments;
        }

        protected override string FormatChildComment()
        {
            if (_children == null)
            {
                return string.Empty;
            }

            System.Text.StringBuilder builder = new StringBuilder();

            foreach (var child in _children)
            {
                // Children whose ToString is empty are left out, and they add no separator. For
                // example, children a:"x", b:"" and c:"y" give "a(x),c(y)".
                if (string.IsNullOrEmpty(child.Value.ToString()))
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    // add the separator between child comments
                    builder.Append(",");
                }

                builder.Append(child.Key);
                builder.Append('(');
                builder.Append(child.Value.ToString());
                builder.Append(')');
            }

            return builder.ToString();
        }
    }
}
