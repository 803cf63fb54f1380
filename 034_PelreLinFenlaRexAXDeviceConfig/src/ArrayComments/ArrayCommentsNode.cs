/*
 * Builds the tree of rows that the array-comment view shows for one variable: a root node for the
 * variable, and child nodes for array elements or structure members. Each row has an expression, a
 * type text and an editable comment. A root built for an array type fills its element children in
 * the constructor, using the model's stored sub-comments. Other nodes fill their children lazily,
 * the first time ChildCount, GetChild, GetIndex or HasChildren is read. Child nodes read and write
 * their text through an IIECComment item taken from the parent's comment, while the root keeps its
 * own string and passes edits to a variable node proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AXDeviceConfig.Parser;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.NWLEditorExtension.Interface;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    /// <summary>
    /// Row of the tree table. The view reads cells by column index and walks children through the
    /// ITreeTableNode members below.
    /// </summary>
    class ArrayCommentsNode : ITreeTableNode
    {
        #region private field
        /// <summary>
        /// 階層構造の親
        /// </summary>
        private readonly ArrayCommentsModel _model;

        /// <summary>
        /// 親ノード
        /// </summary>
        private readonly ArrayCommentsNode _parentNode;

        /// <summary>
        /// ノードのインデックス
        /// </summary>
        private readonly int _nIndex;

        /// <summary>
        /// 式
        /// </summary>
        private readonly string _stExpression;

        /// <summary>
        /// 式に対する型
        /// </summary>
        private readonly IType _type;

        /// <summary>
        /// タイプが列挙型の場合の列挙の値のリスト
        /// </summary>
        private readonly IIdentifierInfo[] _iiisEnums;

        /// <summary>
        /// コメント情報
        /// </summary>
        private IIECComment _commentItem;

        /// <summary>
        /// ノードのリストを子ノードリストに取得する
        /// </summary>
        private List<ITreeTableNode> _childNodes;

        /// <summary>
        /// コメント
        /// </summary>
        private string _comment;
        #endregion

        /// <summary>
        /// Column indices used by GetValue, SetValue and IsEditable: 0 expression, 1 data type, 2
        /// comment; only the comment column is editable.
        /// </summary>
        public const int EXPRESSION_COLUMN = 0;
        public const int DATATYPE_COLUMN = 1;
        public const int COMMENT_COLUMN = 2;
        /// <summary>
        /// 実際のタイプ
        /// </summary>
        public IType RealType
        {
            // Returns the type exactly as passed in, not the one resolved by Utility.GetRealType;
            // the member-filling path uses it to choose how child comments are looked up.
            get
            {
                return _type;
            }
        }
        /// <summary>
        /// Model, StExpression and Type must be set, or ArgumentException is thrown; a null
        /// ParentNode makes the node a root. A null or empty Comment is stored as an empty string.
        /// </summary>
        internal ArrayCommentsNode(ArrayCommentsNodeConstructParam param)
        {
            if (param.Model == null)
                throw new ArgumentException("Model");
            if (param.StExpression == null)
                throw new ArgumentException("StExpression");
            if (param.Type == null)
                throw new ArgumentException("Type");

            _model = param.Model;
            _parentNode = param.ParentNode;
            _nIndex = param.NIndex;
            _stExpression = param.StExpression;
            _comment = string.IsNullOrEmpty(param.Comment) ? string.Empty : param.Comment;
            _type = param.Type;
            _iiisEnums = param.IiisEnums;

            InitRoot();

            // InitRoot runs first and does nothing for children, so the parameter's CommentItem is
            // read only for child nodes. A root's comment item comes from InitRoot alone and stays
            // null unless the type is user-defined.
            if (param.ParentNode != null)
                _commentItem = param.CommentItem;
        }

        /// <summary>
        /// ルートの初期化
        /// </summary>
        private void InitRoot()
        {
            // Only roots run this; child nodes get their comments and children from their parent.
            if (_parentNode != null)
                return;

            if (_type is IUserdefType)
            {
                // For a user-defined type, the root's comment item is created from the model's
                // program comment.
                string programComment = _model.GetSubComment();

                // マスタ同期のPlainプログラムに署名された子ノードのコメントはそのまま取れる
                if (programComment.Contains(Utility.COMMENT_PREFIX))
                {
                    // Drops everything up to and including the first colon, so "ab:cd" becomes
                    // "cd".
                    programComment = programComment.Substring(programComment.IndexOf(":") + 1, programComment.Length - programComment.IndexOf(":") - 1);
                }
                
                _commentItem = APEnvironment.CommentService.CreateIECComment(_type, _comment, programComment);
            }

            // Array roots build their element children now, so the lazy fill finds a non-empty
            // list later and skips.
            if (_type is IArrayType)
                InitRootArrayChildNodes();

        }

        /// <summary>
        /// ルートノードのArrayタイプの子ノードの初期化
        /// </summary>
        private void InitRootArrayChildNodes()
        {
            _childNodes = new List<ITreeTableNode>();

            // The declared type is resolved to its real array type. The count receives the total
            // number of elements, which can be larger than the number of names returned when
            // MaxDisplayValues limits them.
            IArrayType paramType = Utility.GetRealType(_model.Scope as IPrecompileScope2, _type) as IArrayType;
            int count;
            List<string> lstSubExpressions = Utility.GetArrayElementNameList(_model.Scope, paramType, _model.MaxDisplayValues, out count);

            IType subType = paramType.Base;

            // Stored comments are looked up per element by the element text with spaces removed,
            // so "[0, 1]" is looked up as "[0,1]".
            Dictionary<string,string> oldComments = _model.GetSubComments(paramType);
            for (int i = 0; i < lstSubExpressions.Count; ++i)
            {
                string subExpression = lstSubExpressions[i];
                string stExpression = _stExpression;
                // The child expression is the root expression with the element text appended, so
                // "arr" and "[2]" give "arr[2]".
                stExpression += subExpression;

                IIdentifierInfo[] iiisEnums = null;
                // An enumeration element type gets its item list, which later stops that child
                // from building children of its own.
                if (APEnvironment.IECCommentUtility.IsEnumeration(_model.CompileContext, subType))
                {
                    iiisEnums = APEnvironment.IECCommentUtility.GetEnumerationItems(_model.CompileContext, _model.SignatureGuid, subType);
                }

                string comment = string.Empty;
                string oldComment = subExpression.Replace(" ", "");
                if (oldComments != null && oldComments.ContainsKey(oldComment) && !string.IsNullOrEmpty(oldComments[oldComment]))
                {
                    // Only scalar element types pass through ReplaceKeywords; array and structure
                    // element comments are kept as stored.
                    if (!(subType is IArrayType || subType is IUserdefType))
                    {
                        comment = APEnvironment.IECCommentUtility.ReplaceKeywords(oldComments[oldComment]);
                    }
                    else
                        comment = oldComments[oldComment];

                }

                string arrayDimension = string.Empty;
                string tmpComment = comment;
                // A stored comment is split at its first '['. The part before is the element's own
                // text, and the part after, bracket dropped, becomes arrayDimension: "temp[x"
                // gives "temp" and "x". Without a '[' the whole text is the comment and
                // arrayDimension is empty.
                int nBIndex = comment.IndexOf('[');
                if (nBIndex != -1)
                {
                    tmpComment = comment.Substring(0, nBIndex);
                    arrayDimension = comment.Substring(nBIndex + 1);
                }

                // Keywords are restored before the text enters the comment item, which becomes the
                // comment shared with the child node.
                IIECComment subcomment = APEnvironment.CommentService.CreateIECComment(subType, APEnvironment.IECCommentUtility.RestoreKeywords(tmpComment), arrayDimension);

                ArrayCommentsNode childNode = new ArrayCommentsNode(new ArrayCommentsNodeConstructParam()
                {
                    Model = _model,
                    ParentNode = this,
                    CommentItem = subcomment,
                    NIndex = i,
                    StExpression = stExpression,
                    Comment = APEnvironment.IECCommentUtility.RestoreKeywords(arrayDimension),
                    Type = subType,
                    IiisEnums = iiisEnums
                });
                _childNodes.Add(childNode);
            }

            // When fewer names than elements were listed, a marker row stands for the rest; 1000
            // elements with 100 listed adds a marker for 900.
            if (lstSubExpressions.Count != count)
            {
                _childNodes.Add(new TooManyValuesMarkerNode(this, count - lstSubExpressions.Count, string.Empty));
            }

        }

        #region ITreeTableNode メンバ

        /// <summary>
        /// Reading the count triggers lazy filling; enumeration nodes keep a null list and report
        /// 0.
        /// </summary>
        public int ChildCount
        {
            get
            {
                FillChildNodes();
                if (_childNodes == null)
                    return 0;
                return _childNodes.Count;
            }
        }

        /// <summary>
        /// Fills children first; nIndex is expected to be below ChildCount.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            FillChildNodes();
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Only ArrayCommentsNode rows are found; a marker row or any other node type gives -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            ArrayCommentsNode childNode = node as ArrayCommentsNode;
            if(childNode != null)
            {
                FillChildNodes();
                if (_childNodes == null)
                    return -1;
                return _childNodes.IndexOf(childNode);
            }
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case EXPRESSION_COLUMN:
                    return _stExpression;
                case DATATYPE_COLUMN:
                    return _type?.ToString();
                case COMMENT_COLUMN:
                    // The root shows its own string, and children show their comment item's
                    // content. Empty text is shown as Utility.HINT, the placeholder that the
                    // renderers draw in gray italic and the editor clears.
                    if (_parentNode == null)
                    {
                        if(string.IsNullOrEmpty(_comment))
                            return Utility.HINT;
                        return _comment;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_commentItem.Content))
                            return Utility.HINT;
                        return _commentItem.Content;
                    }
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Also triggers lazy filling, so drawing or expanding a row can build its children.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                FillChildNodes();
                return _childNodes != null && _childNodes.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COMMENT_COLUMN:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Enumeration nodes are those given an item list at construction; no children are built
        /// for them.
        /// </summary>
        public bool IsEnumeration()
        {
            return (_iiisEnums != null);
        }

        public ITreeTableNode Parent
        {
            get { return _parentNode; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COMMENT_COLUMN:
                    // The raw text is kept in _comment even when it is the placeholder.
                    _comment = value.ToString();
                    if(_parentNode != null)
                    {
                        // Blank text or the exact placeholder clears the child's comment item, so
                        // the placeholder is never stored as a comment.
                        if (string.IsNullOrWhiteSpace(_comment) || string.Equals(_comment, Utility.HINT, StringComparison.InvariantCulture))
                            _commentItem.Content = string.Empty;
                        else
                            _commentItem.Content = _comment;
                    }
                    else
                    {
                        // Root edits go through a new VariableNodeProxy, with the same
                        // blank-or-placeholder rule.
                        IVariableNodeProxy varProxy = new VariableNodeProxy();
                        if (string.IsNullOrWhiteSpace(_comment) || string.Equals(_comment, Utility.HINT, StringComparison.InvariantCulture))
                            varProxy.SetComment(this,string.Empty);
                        else
                            varProxy.SetComment(this,_comment);
                    }
                    // Raised for both root and child edits; the event carries the parent and index
                    // so the view can refresh this row.
                    _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, _nIndex, this));
                    return;
                default:
                    // Every column except the comment column rejects writes.
                    throw new InvalidOperationException("This cell is read-only.");
            }
        }

        /// <summary>
        /// ブラウザから値設定
        /// </summary>
        /// <param name="value">変更後の値</param>
        /// <returns>成否</returns>
        public bool SetValue(object value)
        {
            // Always writes the comment column and returns true; an exception from SetValue
            // propagates instead of giving false.
            SetValue(COMMENT_COLUMN, value);
            return true;
        }

        /// <summary>
        /// Child order is fixed; swapping does nothing.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        internal bool IsEditable()
        {
            return IsEditable(COMMENT_COLUMN);
        }

        /// <summary>
        /// Returns the placeholder text when the comment is empty.
        /// </summary>
        internal string GetValue()
        {
            return GetValue(COMMENT_COLUMN).ToString();
        }

        /// <summary>
        /// 配列タイプの子ノードの構築
        /// </summary>
        /// <param name="childNodes"></param>
        /// <param name="arrayType"></param>
        private void FillArrayChildNodes(List<ITreeTableNode> childNodes, IArrayType arrayType)
        {
            int count;
            // The count receives the total number of elements, used below to size the marker row.
            List<string> lstSubExpressions = Utility.GetArrayElementNameList(_model.Scope, arrayType, _model.MaxDisplayValues, out count);

            // Child comments are built on this node's item before GetChildBy(i); the item must be
            // an IIECArrayComment or the cast throws.
            _commentItem.BuildChildComment(null, _model.Scope); 

            for (int i = 0; i < lstSubExpressions.Count; ++i)
            {
                string subExpression = lstSubExpressions[i];
                string stExpression = _stExpression;
                stExpression += subExpression;

                // Element i's comment item is shared with the child node, so edits in the child
                // change this node's item.
                var subCommentItem = ((IIECArrayComment)_commentItem).GetChildBy(i);

                IIdentifierInfo[] iiisEnums = null;
                if(APEnvironment.IECCommentUtility.IsEnumeration(_model.CompileContext, arrayType.Base))
                {
                    iiisEnums = APEnvironment.IECCommentUtility.GetEnumerationItems(_model.CompileContext, _model.SignatureGuid, arrayType.Base);
                }

                ArrayCommentsNode childNode = new ArrayCommentsNode(new ArrayCommentsNodeConstructParam()
                {
                    Model = _model,
                    ParentNode = this,
                    CommentItem = subCommentItem,
                    NIndex = i,
                    StExpression = stExpression,
                    Comment = subCommentItem.Content,
                    Type = arrayType.Base,
                    IiisEnums = iiisEnums
                });
                childNodes.Add(childNode);
            }

            // As for the root, a marker row stands for elements beyond the listed names.
            if (lstSubExpressions.Count != count)
            {
                childNodes.Add(new TooManyValuesMarkerNode(this, count - lstSubExpressions.Count, string.Empty));
            }
        }

        /// <summary>
        /// 要素を持つサブタイプの子ノードの構築
        /// </summary>
        /// <param name="childNodes"></param>
        /// <param name="type"></param>
        private void FillChildNodes(List<ITreeTableNode> childNodes, IType type)
        {
            // Member list from the model; null or empty gives no children.
            IIdentifierInfo[] infos = _model.GetSubElements(type);
            if (infos == null || infos.Length == 0)
                return;
            // Capped at MaxDisplayValues, so 50 members with a limit of 20 give 20 rows; unlike
            // arrays, no marker row is added.
            int nCount = Math.Min(infos.Length, _model.MaxDisplayValues);

            // Child comments are built from the member list before they are looked up below.
            _commentItem.BuildChildComment(infos, _model.Scope);

            //すべて表示しに行くと時間がかなりかかるので、一定数を越えたら打ち切り
            for (int i = 0; i < nCount; ++i)
            {
                string stExpression = _stExpression;

                IIECComment childComment;
                // Chosen by declared type. Structure members use the member name alone as the
                // expression and find their comment by name. Arrays append the name and find it by
                // position. Any other type gets a new empty comment item not tied to this node's
                // item.
                if(RealType is IUserdefType)
                {
                    stExpression = infos[i].Name;
                    childComment = ((IIECStructuredComment)_commentItem).GetChildBy(infos[i].Name);
                }
                else if (RealType is IArrayType)
                {
                    stExpression += infos[i].Name;
                    childComment = ((IIECArrayComment)_commentItem).GetChildBy(i);
                }
                else
                {
                    childComment = APEnvironment.CommentService.CreateIECComment(null, null, null);
                }

                IIdentifierInfo[] iiisEnums = null;
                if (APEnvironment.IECCommentUtility.IsEnumeration(_model.CompileContext, infos[i].Type))
                {
                    iiisEnums = APEnvironment.IECCommentUtility.GetEnumerationItems(_model.CompileContext, _model.SignatureGuid, infos[i].Type);
                }

                ArrayCommentsNode childNode = new ArrayCommentsNode(new ArrayCommentsNodeConstructParam()
                {
                    Model = _model,
                    ParentNode = this,
                    CommentItem = childComment,
                    NIndex = i,
                    StExpression = stExpression,
                    Comment = childComment.Content,//描画用、見やすさのために。ここはコメントが空で良い。
                    Type = infos[i].Type,
                    IiisEnums = iiisEnums
                });
                childNodes.Add(childNode);
            }
        }

        /// <summary>
        /// 子ノードの構築
        /// </summary>
        private void FillChildNodes()
        {
            // Exceptions are logged, not thrown; any children added before the failure stay in the
            // list.
            try
            {
                // 子要素の作成済みの場合は作成しない。enumの場合も要素を作成しない。
                if ((_childNodes != null && _childNodes.Any()) || IsEnumeration())
                    return;

                _childNodes = new List<ITreeTableNode>();
                // The real type picks the path: arrays are filled by element, everything else by
                // sub-elements.
                var realType = Utility.GetRealType(_model.Scope as IPrecompileScope2, _type);
                IArrayType arrayType = realType as IArrayType;
                if (arrayType != null)
                {
                    FillArrayChildNodes(_childNodes, arrayType);
                    return;
                }
                //For others have sub types, which we don't care.
                FillChildNodes(_childNodes, realType);
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
        }

        /// <summary>
        /// DMにはコメントを保存しなくて良いので、
        /// 新しくコメントがあるかを返す処理を追加する。
        /// </summary>
        /// <returns></returns>
        public bool IsFullCommentEmpty()
        {
            // A node with no comment item counts as empty.
            if (_commentItem == null)
            {
                return true;
            }

            // Only child nodes count their own content; a root is judged by its descendants alone.
            if (!string.IsNullOrEmpty(_commentItem.Content) && this.Parent != null)
            {
                return false;
            }

            bool hasNoChild = true;
            // A node without children and without own content counts as empty.
            if (this.ChildCount == 0)
            {
                return true;
            }

            for (int i = 0; i < this.ChildCount; i++)
            {
                if (hasNoChild == false)
                {
                    return hasNoChild;
                }

                ArrayCommentsNode child = this.GetChild(i) as ArrayCommentsNode;
                if (child != null)
                {
                    // hasNoChild stays true only while each child reports empty; after a non-empty
                    // child, the check at the loop's top returns false. The result is true only
                    // when every ArrayCommentsNode child is empty, and marker rows are skipped.
                    hasNoChild &= hasNoChild == child.IsFullCommentEmpty();
                }
            }

            return hasNoChild;
        }

        /// <summary>
        /// 全角してコメントの文字列を取得する
        /// </summary>
        public string FullComment
        {
            get
            {
                try
                {
                    // Any exception from ToString, including a call on a null item, yields an
                    // empty string.
                    return _commentItem.ToString();
                }
                catch (Exception)
                {
                    //_commentItemはnull？、ここでは何もしないように
                }

                return string.Empty;
            }
        }

    }
}
