/*
 * Keeps per-element comments for an array-typed item and converts them to and from a compact
 * run-length text. BuildChildComment expands ChildrenContent into one child comment per element,
 * sized to the array's bounds. FormatChildComment, reached through the inherited ToString,
 * collapses equal neighbours back into counted groups. GetChildBy and GetChildren read the list
 * the build leaves, giving null or an empty dictionary before it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    /// <summary>
    /// 阵列注释为 ARRAY 中的元素增加注释
    /// </summary>
    internal class IECArrayComment : IECComment, IIECArrayComment
    {
        /// <summary>
        /// Upper bound on how many element comments are built, however large the declared array
        /// range is.
        /// </summary>
        private const int MAX_ARRAY_ELEMENTS = 500;
        /// <summary>
        /// One comment per array element in index order; null until BuildChildComment has run.
        /// </summary>
        private List<IIECComment> _children;

        public IECArrayComment(IIECComment parent, IArrayType type, string comment, string childComment)
            : base(parent, type, comment, childComment)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Forces the first BuildChildComment call to do the expansion.
            IsUptodate = false;
        }

        public override void BuildChildComment(IIdentifierInfo[] childElements, IPrecompileScope pcs)
        {
            // Once a build has finished, later calls return at once, even if pcs or the content
            // would now give a different result.
            if (IsUptodate)
            {
                return;
            }

            IArrayType arrayType = Type as IArrayType;
            // Returns without building, and without marking up to date, when the stored type is
            // not an array.
            if (arrayType == null)
            {
                return;
            }
            IType baseType = arrayType.Base;

            _children = new List<IIECComment>();
            // Each group pairs a comment with a repeat count, and adds Count identical child
            // comments, so a group with Count 3 yields three children.
            var commentGroups = Utility.GetCommentGroups(ChildrenContent);
            for (int i = 0; i < commentGroups.Count; i++)
            {
                CommentGroup detail = commentGroups[i];
                string cmt;
                string cmtChild;
                // Splits the group's comment into the element's own text and the text for its
                // nested children, which is passed on as is.
                Utility.ParseFullComment(detail.Comment, out cmt, out cmtChild);
                for (int j = 0; j < detail.Count; j++)
                {
                    IIECComment comment = APEnvironment.CommentService.CreateIECComment(
                        this,
                        baseType,
                        Utility.RestoreKeywords(cmt),
                        cmtChild);

                    _children.Add(comment);
                }
            }

            int cntMin;
            int cntMax;
            Utility.GetArrayDimension(arrayType, pcs, out cntMin, out cntMax);
            // Bounds are inclusive, so ARRAY[1..10] gives 10 - 1 + 1 = 10 elements, and
            // ARRAY[0..999] is cut to 500.
            int count = cntMax - cntMin + 1;

            // NOTE: SX-289 如果阵列长度超过一定范围，默认情况下，只取前面的一部分数据，否则程序可能会因为加载属性非常慢导致报错。
            if (count > MAX_ARRAY_ELEMENTS)
            {
                count = MAX_ARRAY_ELEMENTS;
            }

            // Pads with empty comments or trims surplus ones so the list length matches the
            // clamped count, whatever the parsed text supplied.
            if (_children.Count < count)
            {
                for (int i = _children.Count; i < count; i++)
                {
                    IIECComment comment = APEnvironment.CommentService.CreateIECComment(
                        this, baseType, string.Empty, string.Empty);
                    _children.Add(comment);
                }
            }
            else if (_children.Count > count)
            {
                _children.RemoveRange(count, _children.Count - count);
            }

            IsUptodate = true;
        }

        /// <summary>
        /// Returns null for an out-of-range index or before the list has been built, instead of
        /// throwing.
        /// </summary>
        public IIECComment GetChildBy(int index)
        {
            if (_children == null || index < 0 || index >= _children.Count)
            {
                return null;
            }
            return _children[index];
        }

        /// <summary>
        /// 获取注释
        /// </summary>
        /// <returns>所有元素的注释，其中键为元素的索引值</returns>
        public Dictionary<string, string> GetChildren()
        {
            Dictionary<string, string> retValue = new Dictionary<string, string>();

            if (_children == null)
            {
                return retValue;
            }
            // Keys are the string of the position IndexOf finds, such as "0" or "1"; values are
            // each child's raw Content.
            return _children.ToDictionary<IIECComment, string, string>
                               (child => _children.IndexOf(child).ToString(),
                                child => child.Content);
        }

        /// <summary>
        /// Run-length encodes the children: neighbours whose string forms are equal merge into one
        /// group, so children rendering as x, x, y give "2(x),(y)".
        /// </summary>
        protected override string FormatChildComment()
        {
            if (_children == null)
            {
                return string.Empty;
            }

            List<CommentGroup> groups = new List<CommentGroup>();
            for (int i = 0; i < _children.Count; i++)
            {
                IIECComment item = _children[i];
                if (i == 0)
                {
                    CommentGroup group = new CommentGroup()
                    {
                        Count = 1,
                        Comment = item.ToString(),
                    };
                    groups.Add(group);
                    continue;
                }
                CommentGroup last = groups[groups.Count - 1];
                // Only adjacent equal strings merge, so x, y, x stays three groups.
                if (string.Equals(item.ToString(), last.Comment))
                {
                    last.Count += 1;
                }
                else
                {
                    CommentGroup group = new CommentGroup()
                    {
                        Count = 1,
                        Comment = item.ToString(),
                    };
                    groups.Add(group);
                }
            }
            return CommentGroup.ConvertToComment(groups);
        }
    }

    /// <summary>
    /// 注释分组
    /// </summary>
    internal class CommentGroup
    {
        /// <summary>
        /// 注释的数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 注释的内容
        /// </summary>
        public string Comment { get; set; }

        public static string ConvertToComment(IList<CommentGroup> commentGroups)
        {
            // A lone group is written without a comma; an empty list gives an empty string.
            if (commentGroups.Count == 1)
            {
                return commentGroups[0].ToString();
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < commentGroups.Count; i++)
            {
                CommentGroup item = commentGroups[i];
                if (i == 0)
                {
                    builder.Append(item.ToString());
                    continue;
                }
                builder.Append(string.Format(",{0}", item.ToString()));
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            // A count of 1 omits the number, so (1, "a") becomes "(a)" and (3, "a") becomes
            // "3(a)".
            if (Count == 1)
            {
                return string.Format("({0})", Comment);
            }
            return string.Format("{0}({1})", Count, Comment);
        }
    }
}
