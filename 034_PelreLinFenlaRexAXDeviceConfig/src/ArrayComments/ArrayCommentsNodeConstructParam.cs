/*
 * Carries the arguments for ArrayCommentsNode's constructor. The parameterless form serves child
 * nodes, which are set through object initializers. The four-argument form sets up a root: no
 * parent, no comment item, index 0 and no enumeration items, with the display name as expression.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class ArrayCommentsNodeConstructParam
    {
        public ArrayCommentsNodeConstructParam()
        {
        }

        /// <summary>
        /// ParentNode null makes the node a root, and a null CommentItem is expected because roots
        /// create their own in InitRoot. model, displayname and roottype must be non-null, or the
        /// node constructor throws.
        /// </summary>
        public ArrayCommentsNodeConstructParam(ArrayCommentsModel model, string displayname, string comment, IType roottype)
        {
            Model = model;
            ParentNode = null;
            CommentItem = null;
            NIndex = 0;
            StExpression = displayname;
            Comment = comment;
            Type = roottype;
            IiisEnums = null;
        }

        /// <summary>
        /// 階層構造の親
        /// </summary>
        public ArrayCommentsModel Model { get; set; }

        /// <summary>
        /// 親ノード
        /// </summary>
        public ArrayCommentsNode ParentNode { get; set; }

        /// <summary>
        /// コメント情報
        /// </summary>
        public IIECComment CommentItem { get; set; }

        /// <summary>
        /// ノードのインデックス
        /// </summary>
        public int NIndex { get; set; }

        /// <summary>
        /// 式
        /// </summary>
        public string StExpression { get; set; }

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 式に対する型
        /// </summary>
        public IType Type { get; set; }

        /// <summary>
        /// タイプが列挙型の場合の列挙の値のリスト
        /// </summary>
        public IIdentifierInfo[] IiisEnums { get; set; }
    }
}
