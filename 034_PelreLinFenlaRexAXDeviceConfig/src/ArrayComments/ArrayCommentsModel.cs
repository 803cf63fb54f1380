/*
 * Builds a tree-table model that lists a variable's array elements with their data type and
 * comment, and rebuilds per-element comments for an array variable from its attribute text. The
 * constructor sets up three columns and the root node from the parameter object, and creates a
 * precompile scope that later resolves array bounds. Both GetSubComments overloads return
 * dictionaries keyed by element index strings such as "[1,2]". One reads comment attribute lines
 * and remaps them onto the variable's current array bounds; the other reads them back from the
 * children of a node in the tree. Sub-element lookups are cached per type string for the model's
 * lifetime.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using global::PelreLin.FenlaRex.AXDeviceConfig.Resources;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    ///  ArrayComments model to store data.
    /// </summary>
    internal class ArrayCommentsModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Root of the tree; GetSubComments(TreeTableViewNode) compares its column 0 value with the
        /// top of a node path and walks down from it.
        /// </summary>
        private readonly ArrayCommentsNode _arrayCommentsNode;

        private readonly IArrayCommentsParam _param;

        private readonly IPrecompileScope _scope;

        /// <summary>
        /// Reads the name, attribute text and data type of the variable node carried by the
        /// parameter object; each Get call reports through its return value whether the data was
        /// available.
        /// </summary>
        private readonly IVariableNodeProxy _variableNodeProxy = new VariableNodeProxy();

        /// <summary>
        /// Case-insensitive test used by both BuildupArrayDic overloads: only data type text that
        /// starts with ARRAY followed by a bracketed part gets an index dictionary, anything else
        /// yields an empty one.
        /// </summary>
        private readonly string ARRAY_REGEX = "^ARRAY *\\[.*\\] *((?!.*OF *ARRAY).*)$";

        /// <summary>
        /// Cache for GetSubElements keyed by the type's string form, so two types that print the
        /// same share one entry.
        /// </summary>
        private readonly Dictionary<string, IIdentifierInfo[]> _typeInfos = new Dictionary<string, IIdentifierInfo[]>();

        /// Initializes a new instance of the <see cref="ArrayCommentsModel"/> class.
        /// 初始化 <see cref="ArrayCommentsModel"/> class的新實例。
        internal ArrayCommentsModel(IArrayCommentsParam param)
        {
            this._param = param;

            // 加入欄位及其描述
            this.UnderlyingModel.AddColumn(Resource.ARRAY_COMMENTS_EXPRESSION, HorizontalAlignment.Left, new ExpressionRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            // Column order matters: other methods read the expression from column 0 and the
            // comment from column 2 by index.
            this.UnderlyingModel.AddColumn(Resource.ARRAY_COMMENTS_DATATYPE, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Resource.ARRAY_COMMENTS_COMMENT, HorizontalAlignment.Left, new CommentRenderer(), TextBoxTreeTableViewEditorEx.TextBox, true);

            // Created once here and reused by every GetArrayDimension call in this model, so
            // bounds are resolved against the same signature.
            this._scope = this.CompileContext.CreatePrecompileScope(this.SignatureGuid);

            // 宣告棵樹及其根節點
            var rootComment = string.IsNullOrEmpty(this._param.Variable.Comment) ? string.Empty : this._param.Variable.Comment.TrimStart(' ');
            this._variableNodeProxy.GetName(this._param.VariableNode, out var variableName);
            // The root node gets the variable's name from the proxy, the variable's comment with
            // leading spaces trimmed (or empty when it has none), and the variable's original
            // type.
            this._arrayCommentsNode = new ArrayCommentsNode(new ArrayCommentsNodeConstructParam(this, variableName, rootComment, this._param.Variable.OriginalType));
            this.UnderlyingModel.AddRootNode(this._arrayCommentsNode);
        }

        /// Gets the scope.
        /// 取得 scope.
        internal IPrecompileScope Scope => this._scope;

        /// Gets the compile context for this document.
        /// 取得 compile context for this document.
        internal IPreCompileContext CompileContext => this._param.CompileContext;

        /// Gets the signature.
        /// 取得 signature.
        internal Guid SignatureGuid => this._param.MetaObjectStub.ObjectGuid;

        /// Gets the max display values.
        /// 取得 max display values.
        internal int MaxDisplayValues => 500;

        private ArrayCommentsNode ArrayCommentsNode => this._arrayCommentsNode;

        /// <summary>
        /// Returns the sub-elements the comment service reports for a type; the first call per type
        /// string queries the service and stores the array, later calls return that same array
        /// without querying again.
        /// </summary>
        internal IIdentifierInfo[] GetSubElements(IType type)
        {
            if (this._typeInfos.TryGetValue(type.ToString(), out var cache))
            {
                return cache;
            }

            var infos = APEnvironment.CommentService.GetSubElements(type, this.CompileContext, this.SignatureGuid);

            this._typeInfos.Add(type.ToString(), infos);

            return infos;
        }

        internal bool IsFbType(IType type, out ISignature signature)
        {
            // The signature is looked up by the type's printed name and handed back through the
            // out parameter even when the result is false.
            signature = this.CompileContext.GetSignature(type.ToString());
            return signature != null && signature.POUType == Operator.FunctionBlock;
        }

        /// <summary>
        /// Returns the first attribute line of the variable node that begins with a quote followed
        /// by the comment prefix (tested on the upper-cased line), or an empty string when the node
        /// has no attributes, no data type or no such line.
        /// </summary>
        internal string GetSubComment()
        {
            if (!this._variableNodeProxy.GetAttributes(this._param.VariableNode, out var attributes))
            {
                return string.Empty;
            }

            // Attribute text is handled line by line; CR and LF both split, and the empty pieces
            // between CRLF pairs are dropped.
            var attrs = attributes.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var attrsNotEmpty = attrs.Where(attr => attr.IndexOf(Utility.DATA_TYPE_PREFIX, StringComparison.InvariantCulture) != -1 &&
                                                    attr.ToUpper(CultureInfo.InvariantCulture).StartsWith("'" + Utility.DATA_TYPE_PREFIX + "'", StringComparison.InvariantCulture));

            if (attrsNotEmpty == null)
            {
                return string.Empty;
            }

            if (!this._variableNodeProxy.GetDataType(this._param.VariableNode, out var dataType))
            {
                return string.Empty;
            }

            var result = string.Compare(Utility.GetAttributeValue(attrsNotEmpty.FirstOrDefault()), dataType, StringComparison.InvariantCultureIgnoreCase);

            // The whole raw line is returned, including the prefix, not just its value.
            for (var i = 0; i < attrs.Length; i++)
            {
                if (attrs[i].IndexOf(Utility.COMMENT_PREFIX, StringComparison.InvariantCulture) != -1 &&
                    attrs[i].ToUpper(CultureInfo.InvariantCulture).StartsWith("'" + Utility.COMMENT_PREFIX, StringComparison.InvariantCulture))
                {
                    return attrs[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the element-index to comment dictionary for the variable's current array type.
        /// Keys come from the current bounds and comments from the comment attribute lines; when
        /// the recorded data type has a different number of dimensions, comments are carried across
        /// by padding indexes with lower bounds.
        /// </summary>
        internal Dictionary<string, string> GetSubComments(IType realtype)
        {
            if (!this._variableNodeProxy.GetAttributes(this._param.VariableNode, out var attributes))
            {
                return new Dictionary<string, string>();
            }

            var attrs = attributes.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var attrsNotEmpty = attrs.Where(attr => attr.IndexOf(Utility.DATA_TYPE_PREFIX) != -1 && attr.ToUpper().StartsWith("'" + Utility.DATA_TYPE_PREFIX + "'"));

            if (attrsNotEmpty == null)
            {
                return new Dictionary<string, string>();
            }

            if (!this._variableNodeProxy.GetDataType(this._param.VariableNode, out var dataType))
            {
                return new Dictionary<string, string>();
            }

            // Only the first data type attribute line counts; its value is the type the comments
            // were recorded against.
            var attrDataType = Utility.GetAttributeValue(attrsNotEmpty.FirstOrDefault());
            var isSameDataType = string.Compare(attrDataType, dataType, StringComparison.InvariantCultureIgnoreCase) == 0;

            // If realtype is not an array type, arraytype is null and no dimension list is built
            // below.
            var arraytype = realtype as IArrayType2;
            // Current keys use bounds resolved through the scope; recorded keys parse numeric
            // bounds from the text only.
            var currentDic = this.BuildupArrayDic(dataType, arraytype);
            var recordDic = this.BuildupArrayDic(attrDataType);

            // Fills currentDic (and, when the types differ, recordDic) before the dimension remap,
            // so the remap has recorded comments to copy.
            this.RangeTransform(attrs, isSameDataType, currentDic, recordDic);

            var recordTypeinfo = new List<Tuple<int, int>>();
            // Despite the local names, this list describes the recorded type and the list built
            // below describes the current type; DimTransform receives them in that order, which
            // matches its own parameter names.
            var currentTypeinfo = APEnvironment.IECCommentUtility.ParseTypeInfo(attrDataType);

            if (arraytype != null)
            {
                var cTypeinfo = new List<Tuple<int, int>>();
                foreach (var dimension in ((IArrayType)arraytype).Dimensions)
                {
                    APEnvironment.IECCommentUtility.GetArrayDimension(dimension, this._scope, out int min, out int max);
                    cTypeinfo.Add(new Tuple<int, int>(min, max));
                }

                recordTypeinfo = cTypeinfo;
            }

            // A recorded type that parses to no dimensions skips the remap, leaving currentDic as
            // RangeTransform filled it.
            if (currentTypeinfo.Count > 0)
            {
                this.DimTransform(recordTypeinfo, currentTypeinfo, ref currentDic, recordDic);
            }

            return currentDic;
        }

        /// <summary>
        /// Returns index-to-comment pairs from the children of the tree node that sits at the same
        /// path as the given node.
        /// </summary>
        internal Dictionary<string, string> GetSubComments(TreeTableViewNode node)
        {
            // Pushing from the node up to the root leaves the root's expression on top, so pops
            // run from root to leaf.
            var variableNames = new Stack<string>();
            variableNames.Push(Utility.GetDisplayExpression(node));

            while (node.Parent != null)
            {
                variableNames.Push(Utility.GetDisplayExpression(node.Parent));
                node = node.Parent;
            }

            // A node whose root expression differs from this model's root yields an empty
            // dictionary.
            if (!this.ArrayCommentsNode.GetValue(0).Equals(variableNames.Pop()))
            {
                return new Dictionary<string, string>();
            }

            var commentsNode = GetTargetTreeTableNode(this.ArrayCommentsNode, variableNames);

            return GetSubCommentsFromNode(commentsNode);
        }

        /// Range轉換 Range converter.
        private void RangeTransform(string[] attrsNotEmpty, bool isSameDataType, Dictionary<string, string> currentDic, Dictionary<string, string> recordDic)
        {
            // Receives every attribute line, not only data type lines; only lines that start with
            // a quote and the comment prefix are used.
            foreach (var item in attrsNotEmpty)
            {
                if (item.IndexOf(Utility.COMMENT_PREFIX, StringComparison.InvariantCulture) != -1 &&
                    item.ToUpper(CultureInfo.InvariantCulture).StartsWith("'" + Utility.COMMENT_PREFIX, StringComparison.InvariantCulture))
                {
                    // The index is taken from the text up to the first ']' and has its spaces
                    // removed so it matches keys like "[1,2]" built by InnerBuildUp.
                    var arrayIndex = Utility.GetArrayIndex(item.Substring(0, item.IndexOf("]") + 1)).Replace(" ", "");
                    var comment = Utility.GetAttributeValue(item);

                    if (isSameDataType)
                    {
                        // Only indexes inside the current bounds are kept, and if the same index
                        // appears twice the first comment stays.
                        if (currentDic.ContainsKey(arrayIndex) && string.IsNullOrEmpty(currentDic[arrayIndex]))
                        {
                            currentDic[arrayIndex] = comment;
                        }
                    }
                    else
                    {
                        this.OperateDifferentDataType(arrayIndex, comment, currentDic, recordDic);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same fill-if-empty rule to both dictionaries, so a comment can land in the
        /// recorded layout even when its index is outside the current bounds.
        /// </summary>
        private void OperateDifferentDataType(string arrayIndex, string comment, IDictionary<string, string> currentDic, IDictionary<string, string> recordDic)
        {
            if (currentDic.ContainsKey(arrayIndex) && string.IsNullOrEmpty(currentDic[arrayIndex]))
            {
                currentDic[arrayIndex] = comment;
            }

            if (recordDic.ContainsKey(arrayIndex) && string.IsNullOrEmpty(recordDic[arrayIndex]))
            {
                recordDic[arrayIndex] = comment;
            }
        }

        /// Dim轉換 dim converter.
        private void DimTransform(List<Tuple<int, int>> currentTypeinfo, List<Tuple<int, int>> recordTypeinfo, ref Dictionary<string, string> currentDic, Dictionary<string, string> recordDic)
        {
            // Equal dimension counts change nothing; the comments placed by RangeTransform stand.
            if (currentTypeinfo.Count > recordTypeinfo.Count)
            {
                this.ExpandDim(recordDic, currentTypeinfo, recordTypeinfo, ref currentDic);
            }

            if (currentTypeinfo.Count < recordTypeinfo.Count)
            {
                this.ReduceDim(recordDic, currentTypeinfo, recordTypeinfo, ref currentDic);
            }
        }

        /// <summary>
        /// Maps each recorded key onto the current layout by appending the lower bound of every
        /// extra current dimension. Example: recorded ARRAY[0..2], current ARRAY[0..2, 1..3]:
        /// recorded "[1]" becomes "[1,1]" and its value is copied if that key exists.
        /// </summary>
        private void ExpandDim(IDictionary<string, string> recordDic, List<Tuple<int, int>> currentTypeinfo, List<Tuple<int, int>> recordTypeinfo, ref Dictionary<string, string> currentDic)
        {
            foreach (var dic in recordDic)
            {
                var dimensionKey = dic.Key.Substring(0, dic.Key.IndexOf("]", StringComparison.InvariantCultureIgnoreCase));
                for (var i = 0; i < currentTypeinfo.Count - recordTypeinfo.Count; i++)
                {
                    dimensionKey += ",";
                    dimensionKey += currentTypeinfo[recordTypeinfo.Count + i].Item1.ToString();
                }

                dimensionKey += "]";

                if (currentDic.ContainsKey(dimensionKey))
                {
                    // Overwrites any comment RangeTransform already put in that slot, including
                    // with an empty recorded value.
                    currentDic[dimensionKey] = dic.Value;
                }
            }
        }

        /// <summary>
        /// Reverse of ExpandDim: each current key is padded with the lower bounds of the extra
        /// recorded dimensions and takes that recorded value. Example: current ARRAY[0..2],
        /// recorded ARRAY[0..2, 1..3]: "[1]" takes the value of recorded "[1,1]".
        /// </summary>
        private void ReduceDim(IDictionary<string, string> recordDic, List<Tuple<int, int>> currentTypeinfo, List<Tuple<int, int>> recordTypeinfo, ref Dictionary<string, string> currentDic)
        {
            // Iterates over a copy because currentDic is written inside the loop.
            foreach (var dic in new Dictionary<string, string>(currentDic))
            {
                var dimensionKey = dic.Key.Substring(0, dic.Key.IndexOf("]", StringComparison.InvariantCultureIgnoreCase));
                for (var i = 0; i < recordTypeinfo.Count - currentTypeinfo.Count; i++)
                {
                    dimensionKey += ",";
                    dimensionKey += recordTypeinfo[currentTypeinfo.Count + i].Item1.ToString(CultureInfo.InvariantCulture);
                }

                dimensionKey += "]";

                if (recordDic.ContainsKey(dimensionKey))
                {
                    currentDic[dic.Key] = recordDic[dimensionKey];
                }
            }
        }

        /// 從傳進來節點提取子註解 Extract subnote from incoming node.
        private Dictionary<string, string> GetSubCommentsFromNode(ITreeTableNode commentsNode)
        {
            var subComments = new Dictionary<string, string>();
            if (commentsNode.HasChildren)
            {
                var nodeCount = commentsNode.ChildCount;
                for (var i = 0; i < nodeCount; i++)
                {
                    var node = commentsNode.GetChild(i);
                    // Column 0 holds the element expression, stripped of spaces so keys take the
                    // "[1,2]" form; column 2 holds its comment.
                    var key = node.GetValue(0).ToString().Replace(" ", "");
                    var value = node.GetValue(2).ToString();
                    // Children still showing the hint text have no real comment and are left out.
                    if (!string.Equals(value, Utility.HINT, StringComparison.InvariantCultureIgnoreCase))
                    {
                        subComments.Add(key, value);
                    }
                }
            }

            return subComments;
        }

        /// <summary>
        /// Descends one level per popped name, choosing the first child whose column 0 equals it.
        /// If no child matches, the node stays where it is and the next name is tried against its
        /// children; a node without children ends the walk.
        /// </summary>
        private static ITreeTableNode GetTargetTreeTableNode(ArrayCommentsNode arrayCommentsNode, Stack<string> variableNames)
        {
            ITreeTableNode commentsNode = arrayCommentsNode;
            while (variableNames.Count > 0)
            {
                if (!commentsNode.HasChildren)
                {
                    break;
                }

                var nodeCount = commentsNode.ChildCount;
                var variableName = variableNames.Pop();

                for (var i = 0; i < nodeCount; i++)
                {
                    var node = commentsNode.GetChild(i);
                    if (node.GetValue(0).Equals(variableName))
                    {
                        commentsNode = node;
                        break;
                    }
                }
            }

            return commentsNode;
        }

        /// <summary>
        /// Builds the empty key set for a data type given only as text. Example: "ARRAY[1..3, 0..1]
        /// OF INT" gives dimensions (3,1) and (2,0), so keys "[1,0]", "[1,1]" through "[3,1]".
        /// </summary>
        private Dictionary<string, string> BuildupArrayDic(string dataType)
        {
            var dicString = new Dictionary<string, string>();
            if (Regex.IsMatch(dataType, this.ARRAY_REGEX, RegexOptions.IgnoreCase))
            {
                // Takes the text between the first '[' and the first ']' and splits it into one
                // range per dimension.
                var strRange = dataType.Substring(dataType.IndexOf("[", StringComparison.InvariantCulture) + 1, dataType.IndexOf("]", StringComparison.InvariantCulture) - dataType.IndexOf("[", StringComparison.InvariantCulture) - 1);
                var ranges = strRange.Split(',');
                var dimensionList = new List<Tuple<int, int>>();
                foreach (var range in ranges)
                {
                    var range1 = range.Replace(" ", "");
                    int max;
                    int min;
                    // Max is read after the last '.' and min before the first, so "1..3" gives 1
                    // and 3; a bound that is not an integer literal drops that dimension.
                    if (int.TryParse(range1.Substring(range1.LastIndexOf(".") + 1), out max) &&
                        int.TryParse(range1.Substring(0, range1.IndexOf(".", StringComparison.InvariantCulture)), out min))
                    {
                        // Each tuple stores the element count first and the lower bound second,
                        // the order InnerBuildUp reads.
                        dimensionList.Add(new Tuple<int, int>(max - min + 1, min));
                    }
                }

                this.BuildupRecursive(dimensionList, ref dicString);
            }

            return dicString;
        }

        /// 將陣列附註加入 array note.
        private Dictionary<string, string> BuildupArrayDic(string dataType, IArrayType arraytype)
        {
            // Builds the empty key set from the array type's own dimensions, resolving each bound
            // through the scope.
            var dicString = new Dictionary<string, string>();
            if (Regex.IsMatch(dataType, this.ARRAY_REGEX, RegexOptions.IgnoreCase))
            {
                var dimensionList = new List<Tuple<int, int>>();
                foreach (var dimension in arraytype.Dimensions)
                {
                    var ret = APEnvironment.IECCommentUtility.GetArrayDimension(dimension, this._scope, out int min, out int max);

                    // A zero return from GetArrayDimension for any dimension gives an empty
                    // dictionary for the whole array.
                    if (ret == 0)
                    {
                        return new Dictionary<string, string>();
                    }

                    dimensionList.Add(new Tuple<int, int>(max - min + 1, min));
                }

                this.BuildupRecursive(dimensionList, ref dicString);
            }

            return dicString;
        }

        /// <summary>
        /// An empty dimension list adds no keys; otherwise keyList starts empty on the top call and
        /// holds the indexes chosen for outer dimensions on recursive calls.
        /// </summary>
        private void BuildupRecursive(List<Tuple<int, int>> dimensionList, ref Dictionary<string, string> dic, List<int> keyList = null)
        {
            if (dimensionList.Count == 0)
            {
                return;
            }

            if (keyList == null)
            {
                keyList = new List<int>();
            }

            this.InnerBuildUp(dimensionList, ref dic, keyList);
        }

        private void InnerBuildUp(List<Tuple<int, int>> dimensionList, ref Dictionary<string, string> dic, List<int> keyList)
        {
            // At most MaxDisplayValues elements per dimension get keys, starting from the lower
            // bound: ARRAY[0..999] yields "[0]" through "[499]".
            var dimension = Math.Min(dimensionList[0].Item1, this.MaxDisplayValues);
            for (var index = dimensionList[0].Item2; index < dimension + dimensionList[0].Item2; index++)
            {
                // keyList is shared by all recursion levels; each index is pushed here and removed
                // again after its branch, so it always holds the current outer prefix.
                keyList.Add(index);
                if (dimensionList.Count > 1)
                {
                    this.BuildupRecursive(dimensionList.GetRange(1, dimensionList.Count - 1), ref dic, keyList);
                    keyList.RemoveAt(keyList.Count - 1);
                }
                else
                {
                    // At the innermost dimension the prefix is written as "[a,b,c]" with no
                    // spaces, the form every lookup in this class uses.
                    var strBuilder = new StringBuilder();
                    strBuilder.Append("[");
                    for (var i = 0; i < keyList.Count; i++)
                    {
                        strBuilder.Append(keyList[i].ToString());
                        if (keyList.Count - i > 1)
                        {
                            strBuilder.Append(",");
                        }
                    }

                    var key = strBuilder.Append("]").ToString();
                    // Existing keys are left as they are, so a repeated key keeps its value.
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, string.Empty);
                    }

                    keyList.RemoveAt(keyList.Count - 1);
                }
            }
        }
    }
}
