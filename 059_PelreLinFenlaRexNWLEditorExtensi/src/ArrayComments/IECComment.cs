/*
 * Base comment holding an item's own text, the raw text for its children and its type. ToString
 * renders the own text, followed by the subclass's formatted child text in square brackets when
 * there is any. Subclasses override FormatChildComment and BuildChildComment, and each instance
 * shares one lazily created utility.
 */
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    internal class IECComment : IIECComment
    {
        private IECCommentUtility _utility;
        public IECComment(
            IIECComment parent,
            IType type,
            string comment,
            string childComment)
        {
            Parent = parent;
            Type = type;
            Content = comment;
            ChildrenContent = childComment;
        }

        /// <summary>
        /// 注释
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 子项的注释
        /// </summary>
        public string ChildrenContent { get; set; }

        /// <summary>
        /// 注释的字符串表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string childComment = FormatChildComment();
            if (string.IsNullOrEmpty(childComment))
            {
                // With no child text the result is only the keyword-processed own text, without
                // empty brackets.
                return string.Format("{0}", Utility.ReplaceKeywords(Content));
            }
            return string.Format("{0}[{1}]", Utility.ReplaceKeywords(Content), childComment);
        }

        /// <summary>
        /// 父项
        /// </summary>
        public IIECComment Parent { get; set; }

        public bool HasAnyChildComment()
        {
            // Tests the raw ChildrenContent, not whether any child objects were built.
            return !string.IsNullOrEmpty(ChildrenContent);
        }

        /// <summary>
        /// 格式化子项的变量注释
        /// </summary>
        /// <returns></returns>
        protected virtual string FormatChildComment()
        {
            return string.Empty;
        }

        public virtual void BuildChildComment(IIdentifierInfo[] childElements, IPrecompileScope pcs)
        {
        }

        protected virtual bool IsUptodate { get; set; }

        public IType Type { get; set; }

        protected IECCommentUtility Utility
        {
            get
            {
                // Created on first access and then reused for the life of this object.
                if (_utility == null)
                {
                    _utility = new IECCommentUtility();
                }
                return _utility;
            }
        }
    }
}
