/*
 * Finds per-element comments for array variables in a declaration's text, and finds the variable
 * symbol under the mouse in ladder table views and IEC text editors. The lookup fetches the
 * object's declaration text document by reflection and scans it into tokens. GetIdentifierToken
 * then moves the scanner back to where the variable's declaration group begins, and GetComments or
 * GetComment reads the comment tokens between that point and the variable name. Each comment
 * shaped like 'SUB__CMT[i]':text becomes a dictionary entry keyed by prefix plus index, and a
 * 'DATA__TYPE' comment records the array type the comments were written for, so indices can be
 * remapped after the declared dimensions change. Bracket, parenthesis, brace and pipe characters
 * in comment text are escaped as "$" plus two hex digits and restored again, and the editor
 * helpers read hovered cells, online values and mouse positions through reflection on editor
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    /// <summary>
    /// 變數值並不一定要回傳網路，以備之後可能會有 IEC TEXT EDITOR，甚至於線上值
    /// </summary>

    [TypeGuid("{F89BAA14-7C94-41DB-B50A-00B987A68E3D}")]
    internal class IECCommentUtility : IIECCommentUtility
    {
        /// <summary>
        /// 註記的前綴字: SUB__CMT
        /// </summary>
        public const string COMMENT_PREFIX = "SUB__CMT";

        /// <summary>
        /// 資料形態的前綴字: DATA__TYPE
        /// </summary>
        public const string DATA_TYPE_PREFIX = "DATA__TYPE";

        /// <summary>
        /// Maps each of the six bracket characters to its "$" hex escape, for example "[" to "$5B".
        /// It is built once in the constructor from the lazily computed keyword properties and used
        /// by ReplaceKeywords.
        /// </summary>
        private readonly Dictionary<string, string> KEYWORDS;
        /// <summary>
        /// Reverse of KEYWORDS, mapping each escape string back to its character. RestoreKeywords
        /// uses it, so the key set must stay in step with KEYWORDS.
        /// </summary>
        private Dictionary<string, string> DE_KEYWORDS;

        /// <summary>
        /// "["
        /// </summary>
        private string _keywordBracketLeft;

        /// <summary>
        /// "]"
        /// </summary>
        private string _keywordBracketRight;

        /// <summary>
        /// "("
        /// </summary>
        private string _keywordParentheseLeft;

        /// <summary>
        /// ")"
        /// </summary>
        private string _keywordParentheseRight;

        /// <summary>
        /// "{"
        /// </summary>
        private string _keywordBraceLeft;

        /// <summary>
        /// "}"
        /// </summary>
        private string _keywordBraceRight;

        /// <summary>
        /// "|"
        /// </summary>
        private string _keywordSpliter;

        /// <summary>
        /// Mask applied to a cell's numeric tag in GetOperand before the tag is used as an item id
        /// in GetItemById, so only the lower bits of the tag take part in the lookup.
        /// </summary>
        private readonly long ItemIdFlag = 0x00000FFFFFFFFFFF;
        /// <summary>
        /// Public property read by reflection in GetEditor when a view is none of the three editor
        /// interfaces that expose it directly.
        /// </summary>
        private const string implementEditorView_PropertyName = "ImplementationEditorView";
        public const int NAME_COLUMN_INDEX = 2;
        private const int Max_DimensionCount = 3;
        public const int ATTRIBUTES_COLUMN_INDEX = 7;
        public const int COMMENT_COLUMN_INDEX = 6;
        public const int DATA_TYPE_COLUMN_INDEX = 4;
        /// <summary>
        /// Used case-insensitively by ParseTypeInfo: a type string must begin with ARRAY and a
        /// bracket group before its bounds are parsed, otherwise an empty bound list is returned.
        /// </summary>
        private readonly string ARRAY_REGEX = "^ARRAY *\\[.*\\] *((?!.*OF *ARRAY).*)$";
        /// <summary>
        /// Flags for reading the public instance property "Interface" in GetTextDocument.
        /// </summary>
        private static readonly BindingFlags flagsGetProperty = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;

        public IECCommentUtility()
        {
            // The keyword properties compute their escapes on first read, so both maps can be
            // filled here without any prior setup.
            KEYWORDS = InitializeKeywords();
            DE_KEYWORDS = InitializeDeKeywords();
        }

        /// <summary>
        /// 判斷目前編輯器是否為Ladar Editor的表格檢視
        /// </summary>
        /// <param name="projectHandle">目前開啟的專案</param>
        /// <param name="objectGuid">目前開啟的物件</param>
        /// <returns>是Ladar Editor的表格檢視:true</returns>
        public bool IsLadderView(int projectHandle, Guid objectGuid)
        {
            // Without the IFrame17 interface there is no way to ask for the object's editor views,
            // so the answer is false.
            var frame17 = APEnvironment.Engine.Frame as IFrame17;
            if (frame17 == null)
            {
                return false;
            }

            // Only the first editor view of the object is inspected. An object with no open view
            // gives false.
            var editorViews = frame17.GetEditorViews(projectHandle, objectGuid);
            if ((editorViews == null) || (editorViews.Length == 0))
            {
                return false;
            }

            var nwlEditor = this.GetEditor<INWLEditorView>(editorViews[0]);
            if (nwlEditor == null)
            {
                return false;
            }

            // The display mode is read by reflection because the public "View" property is not
            // reached through the INWLEditorView interface used here.
            var view = (NWLDisplayMode) ReflectionUtility.GetProperty("View", nwlEditor,
                BindingFlags.Public | BindingFlags.Instance, null);
            // True only for the table display; any other mode of the same editor gives false.
            return view == NWLDisplayMode.TableDisplay;
        }

        /// <summary>
        /// 取得編輯器
        /// </summary>
        /// <param name="activeView">編輯器檢視</param>
        /// <returns>編輯器物件</returns>
        public T GetEditor<T>(IView activeView) where T : class, IEditorView
        {
            // POU, method and property accessor editors expose ImplementationEditorView directly.
            // Any other view is probed by reflection, and "as T" turns a result of the wrong type
            // into null.
            if (activeView == null) return null;
            if (activeView is IPOUEditor)
            {
                return (activeView as IPOUEditor).ImplementationEditorView as T;
            }

            if (activeView is IMethodEditor)
            {
                return (activeView as IMethodEditor).ImplementationEditorView as T;
            }

            if (activeView is IPropertyAccessorEditor)
            {
                return (activeView as IPropertyAccessorEditor).ImplementationEditorView as T;
            }

            // Checking that the property exists first means views without it return null instead
            // of reaching the reflective read.
            if (activeView.GetType().GetProperty(implementEditorView_PropertyName) == null) return null;

            return ReflectionUtility.GetProperty(implementEditorView_PropertyName, activeView,
                BindingFlags.Instance | BindingFlags.Public, new object[0]) as T;
        }

        /// <summary>
        /// Returns the first bracket group written right after varName in an expression. For
        /// example, varName "arr" and text "x := arr[ 2 , 3 ].y" becomes "x:=arr[2,3].y" once
        /// spaces are removed; "arr[" is found at 3, startIndex is 6 and the first ']' after it is
        /// at 10, so "[2,3]" is returned.
        /// </summary>
        private string GetArrayIndex(string varName, string text)
        {
            // Spaces are removed so that "arr [1]" still matches "arr[". The search ignores case,
            // matching the case-insensitive identifiers of the language.
            text = text.Replace(" ", "");
            var index = text.IndexOf(varName + "[", StringComparison.OrdinalIgnoreCase);
            while (index != -1)
            {
                var startIndex = index + varName.Length;
                var endIndex = text.IndexOf(']', startIndex);
                // An opening bracket with no closing one yields an empty index, which callers
                // treat as "no array access".
                if (endIndex == -1)
                {
                    return string.Empty;
                }

                // 檢查是否只是單維度
                if (endIndex + 1 >= text.Length)
                {
                    return text.Substring(startIndex, endIndex - startIndex + 1);
                }
                
                // 如果區域變數型態為ARRAY OF ARRAY，存取方式為 VAR[index1][index2]
                if (text[endIndex + 1] != '.' || text[endIndex + 1] != '[')
                {
                    return text.Substring(startIndex, endIndex - startIndex + 1);
                }

                index = text.IndexOf(varName, startIndex, StringComparison.OrdinalIgnoreCase);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the index brackets of the last member access that carries an index, with spaces
        /// removed. For "st.arr[1].x", cutting after the last ']' leaves "st.arr[1]", the part
        /// after the last dot is "arr[1]", and the result is "[1]". For "a.b[1].c[2, 3]" the result
        /// is "[2,3]". Null, blank, or bracket-free text gives an empty string.
        /// </summary>
        public string GetArrayIndex(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            var lastBracketRightIndex = text.LastIndexOf(']');
            if (lastBracketRightIndex == -1)
            {
                return string.Empty;
            }

            // Everything after the last ']' is dropped, so trailing member names such as ".x" do
            // not hide the indexed segment.
            text = text.Substring(0, lastBracketRightIndex + 1);
            var lastIndexOfDot = text.LastIndexOf('.');
            if (lastIndexOfDot == text.Length - 1)
            {
                return string.Empty;
            }

            // Only the segment after the last dot is kept, so indices of earlier segments such as
            // "b[1]" in "a.b[1].c[2]" are not returned.
            if (lastIndexOfDot != -1)
            {
                text = text.Substring(lastIndexOfDot + 1);
            }

            var index = text.IndexOf('[');
            if (index == -1)
            {
                return string.Empty;
            }

            return text.Substring(index).Replace(" ", "");
        }

        /// <summary>
        /// Direct enum types answer at once. A user type is resolved by name through FindSignature
        /// and counts as an enum only if exactly one non-null signature is found and it carries the
        /// Enum flag; ambiguous or unknown names give false.
        /// </summary>
        public bool IsEnumeration(IPreCompileContext pcc, IType type)
        {
            if ((pcc == null) || (type == null))
            {
                return false;
            }

            if (type.Class == TypeClass.T_ENUM)
            {
                return true;
            }

            if (type.Class == TypeClass.T_USERTYPE)
            {
                var resultSignature = pcc.FindSignature(type.ToString());
                if ((resultSignature != null) && (resultSignature.Length == 1) && (resultSignature[0] != null))
                {
                    return resultSignature[0].GetFlag(SignatureFlag.Enum);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for anything that is not an enumeration, as decided by IsEnumeration with
        /// the same context.
        /// </summary>
        public IIdentifierInfo[] GetEnumerationItems(IPreCompileContext pcc, Guid guidSignature, IType type)
        {
            if ((pcc == null) || (type == null) || (!IsEnumeration(pcc, type)))
            {
                return null;
            }

            var next = true;
            // When FindSubelements reports next as true, null is returned instead of the items it
            // produced.
            var items = pcc.FindSubelements(guidSignature, type.ToString(), FindSubelementsFlags.FindEnumItems,
                out next);
            if (next)
            {
                return null;
            }

            return items;
        }

        /// <summary>
        /// The walk starts with the parent, so the passed object is never tested itself. It returns
        /// the first ancestor whose object type implements IApplicationObject, or Guid.Empty once
        /// an object without a parent is reached.
        /// </summary>
        public Guid GetAncestorApplicationGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject =
                    APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        #region 讀取PROGRAM檔案中的註記

        /// <summary>
        /// Reads forward from the scanner's current position, which GetIdentifierToken has set to
        /// the start of the variable's declaration group. It keeps only comment tokens placed
        /// before idToken. A comment "{'SUB__CMT[2]':Pump}" gives the entry "SUB__CMT[2]" → "Pump".
        /// Any 'DATA__TYPE' comment seen on the way sets recordtype.
        /// </summary>
        private Dictionary<string, string> GetComments(IScanner scanner, IToken idToken, out string recordtype)
        {
            recordtype = string.Empty;
            var dict = new Dictionary<string, string>();
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EOF)
            {
                if (token.Type != TokenType.COMMENT) continue;
                // Reaching the identifier ends the scan, so comments written after the variable
                // name belong to other declarations and are not collected.
                if (token.SourceOffset >= idToken.SourceOffset) break;

                // Token text still has its braces, so they are trimmed before splitting at the
                // first colon into key and value.
                var s = scanner.GetTokenText(token);
                var commentPair = s.TrimStart('{').TrimEnd('}');

                // Every comment token is checked for the data type marker before the SUB__CMT
                // filter. If several appear, the last one before the identifier wins.
                GetRecordType(s, commentPair, ref recordtype);

                // A quick case-insensitive test on the raw text. The stricter check below also
                // requires the key, with spaces removed, to start with a quote followed by the
                // prefix.
                if (s.IndexOf(COMMENT_PREFIX, StringComparison.OrdinalIgnoreCase) == -1) continue;
                var splitIndex = commentPair.IndexOf(':');
                if (splitIndex == -1) continue;
                var key = commentPair.Substring(0, splitIndex).Replace(" ", "");
                if (!key.StartsWith("'" + COMMENT_PREFIX, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A colon as the last character means the element has an empty comment, stored as
                // an empty string.
                if (splitIndex >= commentPair.Length - 1)
                {
                    dict.Add(key.Trim('\''), string.Empty);
                    continue;
                }

                var cmt = commentPair.Substring(splitIndex + 1);
                // For a repeated key with a non-empty comment, the first occurrence is kept.
                if (!dict.ContainsKey(key.Trim('\'')))
                {
                    dict.Add(key.Trim('\''), cmt);
                }
            }

            return dict;
        }

        /// <summary>
        /// The marker must appear quoted, as 'DATA__TYPE', and the recorded type is everything
        /// after the first colon of the brace-trimmed comment, via GetAttributeValue.
        /// </summary>
        private void GetRecordType(string pragma, string commentPair, ref string recordtype)
        {
            if (pragma.IndexOf("'" + DATA_TYPE_PREFIX + "'", StringComparison.OrdinalIgnoreCase) != -1)
            {
                recordtype = GetAttributeValue(commentPair);
            }
        }

        /// <summary>
        /// Same forward scan as GetComments, but it stops at the first qualifying SUB__CMT comment
        /// before the identifier and returns its text after the first colon. The result is empty
        /// when there is none or when the colon ends the comment.
        /// </summary>
        private string GetComment(IScanner scanner, IToken idToken)
        {
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EOF)
            {
                if (token.Type != TokenType.COMMENT) continue;

                if (token.SourceOffset >= idToken.SourceOffset) break;

                var s = scanner.GetTokenText(token);
                if (s.IndexOf(COMMENT_PREFIX, StringComparison.OrdinalIgnoreCase) == -1) continue;
                {
                    var commentPair = s.TrimStart('{').TrimEnd('}');
                    var splitIndex = commentPair.IndexOf(':');

                    // The key part, with spaces removed, must start with a quote followed by the
                    // prefix. Otherwise the comment is skipped and the scan goes on.
                    if (splitIndex == -1 || !commentPair.Substring(0, splitIndex).Replace(" ", "").StartsWith("'" + COMMENT_PREFIX))
                    {
                        continue;
                    }

                    if (splitIndex >= commentPair.Length - 1)
                    {
                        return string.Empty;
                    }

                    return commentPair.Substring(splitIndex + 1);
                }
            }

            return string.Empty;
        }

        // 掃描IdentifierToken。
        private IToken GetIdentifierToken(IScanner scanner, string varName)
        {
            // Three cursors: the start of the current declaration group, the most recent
            // identifier, and the token just read.
            IToken beforeFirstCommaToken = null;
            IToken backwardCommaToken = null;
            IToken noneCommaToken = null;
            IToken token;

            while (scanner.GetNext(out token) != TokenType.EOF)
            {
                if (beforeFirstCommaToken == null)
                {
                    beforeFirstCommaToken = token;
                }
                
                // 刪除第一個逗號之前切換行的元素
                if (token.Type != TokenType.IDENTIFIER)
                {
                    noneCommaToken = token;
                }
                else
                {
                    // An identifier that is not preceded by a comma starts a new group, so the
                    // group start moves to the previous identifier. An identifier preceded by a
                    // comma continues a comma list and keeps the earlier start.
                    if ((backwardCommaToken != null) && IsNotComma(scanner, noneCommaToken))
                    {
                        beforeFirstCommaToken = backwardCommaToken;
                    }

                    noneCommaToken = token;
                    backwardCommaToken = token;
                    
                    if (scanner.GetIdentifier(backwardCommaToken)
                        .Equals(varName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The scanner is rewound, not left after the match, because the comment
                        // scans that follow must read from the group start up to this token.
                        scanner.SetPosition(beforeFirstCommaToken);
                        return backwardCommaToken;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This method use for Program Comment.
        /// </summary>
        /// <param name="scanner"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private bool IsNotComma(IScanner scanner, IToken token)
        {
            try
            {
                return (scanner.GetOperator(token) != Operators.Comma);
            }
            catch(ArgumentException)
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the public "Interface" property by reflection and takes its TextDocument when it
        /// is an ITextVarDeclObject. Objects without the property, or with a property of another
        /// type, give null, and callers treat that as having no comments.
        /// </summary>
        private ITextDocument GetTextDocument(IObject obj)
        {
            try
            {
                var textVarDeclObject = obj.GetType()
                    .InvokeMember("Interface", flagsGetProperty, null, obj, null, CultureInfo.CurrentCulture) as ITextVarDeclObject;
                return textVarDeclObject?.TextDocument;
            }
            catch (MissingMemberException)
            {
                return null;
            }
        }

        #endregion

        #region 提供VarNameGetter介面使用的Method

        /// <summary>
        /// 只取得最後一維的Comment
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="signature"></param>
        /// <param name="variable"></param>
        /// <param name="operandExpr"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool GetArrayMemberComment(int projectHandle, ISignature signature, IVariable variable,
            string operandExpr, out string comment)
        {
            // Drops the full comment dictionary and keeps only the comment for the element
            // addressed by operandExpr.
            return GetArrayMemberComment(projectHandle, signature, variable.Name, variable.Type, operandExpr,
                out comment, out _);
        }

        /// <summary>
        /// Returns true only when an element comment is found. arrayMemberComments holds every
        /// parsed comment even when the result is false. The first lookup uses the index as
        /// written, such as "SUB__CMT[2,3]". If that key is missing, the index is remapped against
        /// the recorded DATA__TYPE and looked up again.
        /// </summary>
        public bool GetArrayMemberComment(int projectHandle, ISignature signature, string variableName,
            IType type, string operandExpr, out string comment,
            out Dictionary<string, string> arrayMemberComments)
        {
            comment = string.Empty;
            arrayMemberComments = new Dictionary<string, string>();

            var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, signature.ObjectGuid);
            var txtDoc = GetTextDocument(mo.Object);
            if (txtDoc == null) return false;

            // The scanner works on the whole declaration text of the object that owns the
            // signature, not on the implementation.
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(txtDoc.Text, false, false, true, false);
            var token = GetIdentifierToken(scanner, variableName);
            if (token == null) return false;
            // The recorded data type comes from the same scan and is needed only for the remapping
            // fallback below.
            var dict = GetComments(scanner, token, out var recordDataType);
            arrayMemberComments = dict;
            if (dict.Count <= 0) return false;
            // The index is taken from the operand expression, for example "arr[ 5 ]" gives "[5]".
            // Without an index there is no element key to look up.
            var arrayIndex = GetArrayIndex(variableName, operandExpr);
            if (string.IsNullOrWhiteSpace(arrayIndex)) return false;
            var key = COMMENT_PREFIX + arrayIndex;
            if (dict.ContainsKey(key))
            {
                comment = dict[key];
                return true;
            }

            // Any failure while parsing or rewriting the index during remapping is treated as "no
            // comment".
            try
            {
                CheckArrayTypeTransformation(type, recordDataType, ref arrayIndex);
            }
            catch
            {
                return false;
            }

            key = COMMENT_PREFIX + arrayIndex;
            if (dict.ContainsKey(key))
            {
                comment = dict[key];
                return true;
            }

            return false;
        }

        /// <summary>
        /// The index is the text from the last '[' to the end, so "st.arr[3]" gives "[3]".
        /// targetvarname is expected to contain '['. The comment of the first key containing that
        /// index is returned, or an empty string.
        /// </summary>
        public string GetArrayMemberComment(int projectHandle, ISignature signature, string targetvarname)
        {
            var Comment = string.Empty;
            var index = targetvarname.Substring(targetvarname.LastIndexOf("["),
                targetvarname.Length - targetvarname.LastIndexOf("["));
            var dict = GetArrayComment(projectHandle, signature, targetvarname);
            var keys = from k in dict.Keys where k.Contains(index) select k;
            if (keys.Any())
            {
                Comment = dict[keys.FirstOrDefault()];
            }
            return Comment;
        }

        /// <summary>
        /// Returns every SUB__CMT comment written before the variable's declaration. It gives an
        /// empty dictionary when the object no longer exists, has no text declaration, or does not
        /// declare the name.
        /// </summary>
        public Dictionary<string, string> GetArrayComment(int projectHandle, ISignature signature, string targetvarname)
        {
            var dict = new Dictionary<string, string>();

            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, signature.ObjectGuid))
            {
                return dict;
            }

            var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, signature.ObjectGuid);
            var txtDoc = GetTextDocument(mo.Object);
            if (txtDoc == null) return dict;
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(txtDoc.Text, false, false, true, false);

            // Spaces are removed and the last bracket group is cut off, so "arr [1, 2]" becomes
            // "arr", the bare name that GetIdentifierToken matches.
            targetvarname = targetvarname.Replace(" ", "");
            if (targetvarname.Contains("["))
            {
                targetvarname = targetvarname.Substring(0, targetvarname.LastIndexOf("[", StringComparison.InvariantCulture));
            }

            var token = GetIdentifierToken(scanner, targetvarname);
            if (token == null) return dict;
            return GetComments(scanner, token, out _);
        }

        /// <summary>
        /// 因型態轉換而改變變數資料型態
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="recordDataType"></param>
        /// <param name="arrayIndex"></param>
        /// <returns></returns>
        private void CheckArrayTypeTransformation(IVariable variable, string recordDataType, ref string arrayIndex)
        {
            // Forwards the variable's type to the IType overload.
            CheckArrayTypeTransformation(variable.Type, recordDataType, ref arrayIndex);
        }

        /// <summary>
        /// Rewrites arrayIndex from the current dimension count to the count in the recorded type,
        /// so comments written for an older declaration still match. Both types are parsed into
        /// lower and upper bound pairs, and only the last bracket group of arrayIndex is changed.
        /// If both have the same count, the index is left as it is.
        /// </summary>
        private void CheckArrayTypeTransformation(IType type, string recordDataType, ref string arrayIndex)
        {
            var currentDataType = type.ToString();

            // currentDataType should be ARRAY[x..y,....,m..n] OF TYPE
            var dimensions = ParseTypeInfo(currentDataType);

            // recordDataType should be ARRAY_LEN:X,DIM[].LOW.UP,.........
            var recordDimensions = ParseTypeInfo(recordDataType);

            // 倘若維度增加造成. [i][j], [j,k]-> [i,j,k]
            if (dimensions.Count < recordDimensions.Count)
            {
                // Recorded type has more dimensions: the recorded lower bound of each missing
                // dimension is appended. Current ARRAY[0..9], recorded ARRAY[0..9,1..4] and index
                // "[5]" give "[5,1]".
                for (var i = 0; i < recordDimensions.Count - dimensions.Count; i++)
                {
                    var rightBracketIndex = arrayIndex.LastIndexOf(']');
                    if (rightBracketIndex == -1) break;
                    arrayIndex = arrayIndex.Insert(rightBracketIndex,
                        "," + recordDimensions[dimensions.Count + i].Item1.ToString(CultureInfo.InvariantCulture));
                }
            }
            // 倘若維度減少造成. ex: [i,j,k]-> [i][j,k]  [i,j,k]|[i][j][k] -> [i]
            else if (dimensions.Count > recordDimensions.Count)
            {
                // Current type has more dimensions: trailing indices are removed from the end, but
                // only while each equals that dimension's current lower bound. Current
                // ARRAY[0..9,2..5], recorded ARRAY[0..9] and index "[5,2]" give "[5]". With
                // "[5,3]" the loop stops and the index stays as it is, so the lookup does not
                // match.
                for (var i = dimensions.Count - recordDimensions.Count; i > 0; i--)
                {
                    var commaIndex = arrayIndex.LastIndexOf(',');
                    if (commaIndex == -1) break;
                    var tempStr = arrayIndex.Substring(commaIndex + 1, arrayIndex.LastIndexOf(']') - commaIndex - 1);
                    if (tempStr != dimensions[recordDimensions.Count + i - 1].Item1.ToString(CultureInfo.InvariantCulture)) break;
                    // Removes from the comma up to the closing bracket, keeping the ']' itself.
                    arrayIndex = arrayIndex.Remove(commaIndex, arrayIndex.LastIndexOf(']')- commaIndex);
                }
            }
        }

        /// <summary>
        /// 取得變數註解
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="signature"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public string GetMemberComment(int projectHandle, ISignature signature, IVariable variable)
        {
            // Looks the comment up by the variable's name only.
            return GetMemberComment(projectHandle, signature, variable.Name);
        }

        /// <summary>
        /// Returns the first SUB__CMT comment written before the variable's declaration. It gives
        /// an empty string when the object is missing, has no text declaration, or does not declare
        /// the name.
        /// </summary>
        public string GetMemberComment(int projectHandle, ISignature signature, string variableName)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, signature.ObjectGuid))
            {
                return string.Empty;
            }

            var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, signature.ObjectGuid);
            var txtDoc = GetTextDocument(mo.Object);

            if (txtDoc == null) return string.Empty;
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(txtDoc.Text, false, false, true, false);
            var token = GetIdentifierToken(scanner, variableName);
            return token == null ? string.Empty : GetComment(scanner, token);
        }

        /// <summary>
        /// Structures and user types that are not enumerations are supported. With a null pcc,
        /// IsEnumeration returns false, so every user type counts as supported.
        /// </summary>
        public bool IsSupportType(IVariable variable, ISignature signature, IPreCompileContext pcc)
        {
            if (variable == null || variable.Type == null || signature == null)
            {
                return false;
            }

            if (variable.Type.Class == TypeClass.T_STRUCT)
            {
                return true;
            }

            if (variable.Type.Class == TypeClass.T_USERTYPE && !IsEnumeration(pcc, variable.Type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits a stored comment into the variable's own text and a bracketed child part.
        /// "Motor[2(A),(B)]" gives comment "Motor" and childComment "2(A),(B)". A comment that does
        /// not end with ']' is returned whole with an empty child part.
        /// </summary>
        public void ParseFullComment(string fullComment, out string comment, out string childComment)
        {
            comment = string.Empty;
            childComment = string.Empty;

            if (string.IsNullOrEmpty(fullComment))
            {
                return;
            }

            comment = fullComment;
            if (!fullComment.EndsWith("]", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The split happens at the first '['. So in "A[x]B[y]" the child part is "x]B[y".
            var lastIndexOfSlash = fullComment.IndexOf('[');
            if (lastIndexOfSlash == -1)
            {
                return;
            }

            comment = fullComment.Substring(0, lastIndexOfSlash);
            // The length subtracts two so that both the opening '[' and the final ']' are left
            // out.
            childComment = fullComment.Substring(lastIndexOfSlash + 1, fullComment.Length - lastIndexOfSlash - 2);
        }

        /// <summary>
        /// Escapes one character as "$" plus at least two uppercase hex digits of its code. '['
        /// (91) becomes "$5B" and '|' (124) becomes "$7C".
        /// </summary>
        private string GetCharCode(char c)
        {
            int asciiCode = c;
            return "$" + asciiCode.ToString("X2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Escapes the pipe separator on its own. It is not part of KEYWORDS, so ReplaceKeywords
        /// does not handle it.
        /// </summary>
        public string ReplaceSpliter(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return comment;
            }

            return comment.Contains("|") ? comment.Replace("|", KeywordSpliter) : comment;
        }

        /// <summary>
        /// Escapes brackets, parentheses and braces one after another. The escapes contain none of
        /// these characters, so the order of the steps cannot change earlier output: "A[1]" becomes
        /// "A$5B1$5D". Null or empty input comes back unchanged.
        /// </summary>
        public string ReplaceKeywords(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return comment;
            }

            if (comment.Contains("["))
            {
                comment = comment.Replace("[", KEYWORDS["["]);
            }

            if (comment.Contains("]"))
            {
                comment = comment.Replace("]", KEYWORDS["]"]);
            }
            
            if (comment.Contains("("))
            {
                comment = comment.Replace("(", KEYWORDS["("]);
            }
            
            if (comment.Contains(")"))
            {
                comment = comment.Replace(")", KEYWORDS[")"]);
            }
            
            if (comment.Contains("{"))
            {
                comment = comment.Replace("{", KEYWORDS["{"]);
            }
            
            if (comment.Contains("}"))
            {
                comment = comment.Replace("}", KEYWORDS["}"]);
            }

            return comment;
        }

        /// <summary>
        /// Reverses ReplaceKeywords by turning each escape string back into its character. Null or
        /// empty input comes back unchanged.
        /// </summary>
        public string RestoreKeywords(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return comment;
            }

            if (comment.Contains(KeywordBracketLeft))
            {
                comment = comment.Replace(KeywordBracketLeft, DE_KEYWORDS[KeywordBracketLeft]);
            }
            
            if (comment.Contains(KeywordBracketRight))
            {
                comment = comment.Replace(KeywordBracketRight, DE_KEYWORDS[KeywordBracketRight]);
            }
            
            if (comment.Contains(KeywordParentheseLeft))
            {
                comment = comment.Replace(KeywordParentheseLeft, DE_KEYWORDS[KeywordParentheseLeft]);
            }
            
            if (comment.Contains(KeywordParentheseRight))
            {
                comment = comment.Replace(KeywordParentheseRight, DE_KEYWORDS[KeywordParentheseRight]);
            }
            
            if (comment.Contains(KeywordBraceLeft))
            {
                comment = comment.Replace(KeywordBraceLeft, DE_KEYWORDS[KeywordBraceLeft]);
            }
            
            if (comment.Contains(KeywordBraceRight))
            {
                comment = comment.Replace(KeywordBraceRight, DE_KEYWORDS[KeywordBraceRight]);
            }

            return comment;
        }

        /// <summary>
        /// Parses a child comment such as "3(Valve),(Spare)" into groups. The number between the
        /// previous comma and '(' is the repeat count, and 1 is used when nothing stands there;
        /// that text is expected to be digits. The text inside the outermost parentheses is the
        /// comment. Here the result is (3,"Valve") and (1,"Spare"). Inner parentheses are kept, so
        /// "(a(b)c)" yields "a(b)c".
        /// </summary>
        public IList<CommentGroup> GetCommentGroups(string childComments)
        {
            var stack = new Stack<char>();
            var commentGroups = new List<CommentGroup>();
            var index = 0;
            CommentGroup group = null;
            var startIndex = -1;

            while (index < childComments.Length)
            {
                var currChar = childComments[index];
                if (Equals(currChar, '('))
                {
                    stack.Push(currChar);
                    if (stack.Count == 1)
                    {
                        group = new CommentGroup();

                        // 跳過含左括弧前 不是以數字為計數單位的註記
                        var commaIndex = index <= 0 ? -1 : childComments.LastIndexOf(',', index - 1, index);
                        // Trace for "3(Valve)": '(' is at 1 and there is no comma before it, so
                        // the count text is "3". For the later "(Spare)", '(' at 9 follows the
                        // comma at 8, the length is 0, and the count becomes 1.
                        var count = commaIndex == -1 ? index : index - commaIndex - 1;
                        if (count == 0)
                        {
                            group.Count = 1;
                        }
                        else
                        {
                            group.Count = Convert.ToInt32(childComments.Substring(commaIndex + 1, index - commaIndex - 1), CultureInfo.InvariantCulture);
                        }

                        startIndex = index;
                    }
                }
                else if (Equals(currChar, ')'))
                {
                    // A group closes only at the ')' that matches the first '('. Deeper ')'
                    // characters just pop the stack. After closing, the stack and the group are
                    // reset for the next group.
                    if (stack.Count == 1)
                    {
                        stack.Push(currChar);
                        if (group == null)
                        {
                            return commentGroups;
                        }

                        group.Comment = childComments.Substring(startIndex + 1, index - startIndex - 1);
                        commentGroups.Add(group);
                        startIndex = -1;
                        stack.Clear();
                        group = null;
                    }
                    else
                    {
                        stack.Pop();
                    }
                }

                ++index;
            }

            return commentGroups;
        }

        /// <summary>
        /// Same parenthesis scan as GetCommentGroups, but the text before '(' is kept as a key
        /// instead of a count. "A(x),B(y)" gives {A:x, B:y}, and "(z)" uses the empty string as its
        /// key. Keys must be distinct, because Dictionary.Add throws on a repeated key.
        /// </summary>
        internal Dictionary<string, string> GetCommentDictionary(string childComments)
        {
            var dict = new Dictionary<string, string>();
            var stack = new Stack<char>();

            var index = 0;
            PropertyValuePair pair = null;
            var startIndex = -1;
            while (index < childComments.Length)
            {
                var currChar = childComments[index];
                if (Equals(currChar, '('))
                {
                    stack.Push(currChar);
                    if (stack.Count == 1)
                    {
                        pair = new PropertyValuePair();

                        var commaIndex = index <= 0 ? -1 : childComments.LastIndexOf(',', index - 1, index);
                        var count = commaIndex == -1 ? index : index - commaIndex - 1;
                        pair.Property = count == 0 ? string.Empty : childComments.Substring(commaIndex + 1, index - commaIndex - 1);
                        startIndex = index;
                    }
                }
                else if (Equals(currChar, ')'))
                {
                    if (stack.Count == 1)
                    {
                        stack.Push(currChar);
                        var endIndex = index;

                        if (pair == null)
                        {
                            return dict;
                        }

                        pair.Value = childComments.Substring(startIndex + 1, endIndex - startIndex - 1);
                        dict.Add(pair.Property, pair.Value);
                        startIndex = -1;
                        stack.Clear();
                        pair = null;
                    }
                    else
                    {
                        stack.Pop();
                    }
                }

                ++index;
            }

            return dict;
        }

        #endregion

        #region The help methods for AutoFill component.

        /// <summary>
        /// Looks up the stub of the given object and walks up its parents. The object itself is not
        /// tested. The result is the first ancestor that is an application, or Guid.Empty.
        /// </summary>
        public Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            var appGuid = Guid.Empty;
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    appGuid = metaObject.ObjectGuid;
                    break;
                }
            }

            return appGuid;
        }

        /// <summary>
        /// Returns the expression up to and including the first case-insensitive occurrence of the
        /// root name. With root "arr", "GVL.arr[1]" gives "GVL.arr". It returns an empty string
        /// when the name does not occur.
        /// </summary>
        public string GetRootVariableNameWithPrefix(string rootVariableName, string expression)
        {
            var firstIndexOf = expression.IndexOf(rootVariableName, StringComparison.OrdinalIgnoreCase);
            if (firstIndexOf == -1)
            {
                return string.Empty;
            }

            return expression.Substring(0, firstIndexOf + rootVariableName.Length);
        }

        /// <summary>
        /// Evaluates both bounds as literals in the given scope and returns the element count max -
        /// min + 1, so 1..10 gives 10. A missing bound, or one that is not a literal, gives 0 with
        /// min and max left at 0.
        /// </summary>
        public int GetArrayDimension(IArrayDimension arrayDimension, IPrecompileScope pcs, out int min, out int max)
        {
            min = 0;
            max = 0;
            if (arrayDimension.LowerBorder == null || arrayDimension.UpperBorder == null)
            {
                return 0;
            }

            var lowerBorderValue = (arrayDimension.LowerBorder as IExpression2).Literal(pcs);
            var upperBorderValue = (arrayDimension.UpperBorder as IExpression2).Literal(pcs);
            if (upperBorderValue == null || lowerBorderValue == null)
            {
                return 0;
            }

            lowerBorderValue.GetInt(out min);
            upperBorderValue.GetInt(out max);
            return max - min + 1;
        }

        /// <summary>
        /// Treats a multi-dimensional array as one flat range. min is the first dimension's lower
        /// bound, and max is min plus the product of all counts, minus 1. ARRAY[1..3, 0..4] has
        /// counts 3 and 5, so the product is 15, min is 1 and max is 15. A dimension with count 0
        /// makes the product 0 and max equal to min - 1.
        /// </summary>
        public void GetArrayDimension(IArrayType arrayType, IPrecompileScope pcs, out int min, out int max)
        {
            min = 0;
            max = 0;
            if (arrayType == null)
            {
                return;
            }

            var minConstant = 0;
            var all = 1;          // 不分維度的所有數量
            var index = 0;        // 紀錄目前尋找的變數的dimensionindex

            // 有可能1..n，不 0開始
            for (var i = 0; i < arrayType.Dimensions.Length; i++)
            {
                var count = GetArrayDimension(arrayType.Dimensions[i], pcs, out min, out max);
                all *= count;

                // Only the first dimension's lower bound is kept. The later ones only add to the
                // product.
                if (i != 0)
                {
                    continue;
                }

                minConstant = min;
            }

            min = minConstant;
            max = minConstant + all - 1;
        }

        /// <summary>
        /// 取得 前的modul部分(local variable or global),可能含有middle 
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="expression"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        public IVariable GetVariablefromCompoundExpression(Guid objectGuid, string expression, out ISignature signature)
        {
            if (!expression.Contains("."))
            {
                return GetVariablefromSimpleExpression(objectGuid, expression, out signature);
            }

            var partitions = expression.Split('.');
            var temp = partitions[0];
            var variable = GetVariablefromSimpleExpression(objectGuid, temp, out signature);
            if (variable != null)
            {
                return variable;
            }

            temp = temp + '.' + partitions[1];
            variable = GetVariablefromSimpleExpression(objectGuid, temp, out signature);
            if (variable != null)
            {
                return variable;
            }

            if (partitions.Length <= 2)
            {
                return null;
            }

            temp = temp + '.' + partitions[2];
            return GetVariablefromSimpleExpression(objectGuid, temp, out signature);
        }

        /// <summary>
        /// Finds the signature and precompile context of the object. It returns the Variable of the
        /// first identifier info for the expression, or null when either lookup finds nothing.
        /// </summary>
        private IVariable GetVariablefromSimpleExpression(Guid objectGuid, string expression, out ISignature signature)
        {
            IPreCompileContext pcc;
            signature = APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pcc);
            if (signature == null)
            {
                return null;
            }

            var varInfos = pcc.GetIdentifierInfo(objectGuid, expression);
            if ((varInfos != null) && (varInfos.Length != 0))
            {
                return varInfos[0].Variable;
            }

            return null;
        }

        #endregion

        #region The common help methods.

        /// <summary>
        /// Fills the forward escape map. It must read the keyword properties rather than the
        /// backing fields, which are still empty when the constructor runs.
        /// </summary>
        private Dictionary<string, string> InitializeKeywords()
        {
            return new Dictionary<string, string>
            {
                { "[", KeywordBracketLeft },
                { "]", KeywordBracketRight },
                { "(", KeywordParentheseLeft },
                { ")", KeywordParentheseRight },
                { "{", KeywordBraceLeft },
                { "}", KeywordBraceRight }
            };
        }

        private Dictionary<string, string> InitializeDeKeywords()
        {
            return new Dictionary<string, string>
            {
                { KeywordBracketLeft, "[" },
                { KeywordBracketRight, "]" },
                { KeywordParentheseLeft, "(" },
                { KeywordParentheseRight, ")" },
                { KeywordBraceLeft, "{" },
                { KeywordBraceRight, "}" }
            };
        }

        /// <summary>
        /// Each keyword property computes its escape on first read and caches it in the backing
        /// field. GetCharCode never returns an empty string, so the computation runs only once.
        /// </summary>
        private string KeywordBracketLeft
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordBracketLeft))
                {
                    _keywordBracketLeft = GetCharCode('[');
                }

                return _keywordBracketLeft;
            }
        }

        private string KeywordBracketRight
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordBracketRight))
                {
                    _keywordBracketRight = GetCharCode(']');
                }

                return _keywordBracketRight;
            }
        }

        private string KeywordParentheseLeft
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordParentheseLeft))
                {
                    _keywordParentheseLeft = GetCharCode('(');
                }

                return _keywordParentheseLeft;
            }
        }

        private string KeywordParentheseRight
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordParentheseRight))
                {
                    _keywordParentheseRight = GetCharCode(')');
                }

                return _keywordParentheseRight;
            }
        }

        private string KeywordBraceLeft
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordBraceLeft))
                {
                    _keywordBraceLeft = GetCharCode('{');
                }

                return _keywordBraceLeft;
            }
        }

        private string KeywordBraceRight
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordBraceRight))
                {
                    _keywordBraceRight = GetCharCode('}');
                }

                return _keywordBraceRight;
            }
        }

        private string KeywordSpliter
        {
            get
            {
                if (string.IsNullOrEmpty(_keywordSpliter))
                {
                    _keywordSpliter = GetCharCode('|');
                }

                return _keywordSpliter;
            }
        }

        /// <summary>
        /// The symbol under the mouse in a ladder table view takes priority, and its editor's
        /// object guid is returned. Otherwise an IEC text editor, or an IEC snippet inside a ladder
        /// view, is searched, and editorObjectGuid is set by that search.
        /// </summary>
        public string GetSymbol(out Guid editorObjectGuid)
        {
            var nwlEditor = GetNWLEditorView(out var cellLastHover, out var hoveredCell);
            if (nwlEditor != null)
            {
                editorObjectGuid = nwlEditor.Editor.ObjectGuid;
                return GetNWLSymbol(nwlEditor, cellLastHover, hoveredCell);
            }

            return GetIECSymbol(out editorObjectGuid);
        }

        /// <summary>
        /// 取得目前在編輯器前景的NWL Editor View
        /// </summary>
        /// <returns>NWL Editor View</returns>
        private INWLEditorView GetNWLEditorView(out object cellLastHover, out GfxCell hoveredCell)
        {
            cellLastHover = null;
            hoveredCell = null;
            
            var frame17 = APEnvironment.Engine.Frame as IFrame17;
            if (frame17 == null)
            {
                return null;
            }

            var viewsInFront = frame17.GetViews();
            foreach (var item in viewsInFront)
            {
                var nwlEditor = this.GetEditor<INWLEditorView>(item);
                if (nwlEditor == null)
                {
                    continue;
                }

                var pane = nwlEditor.Panes[0] as GfxEdControl;
                if (pane == null)
                {
                    continue;
                }

                // The last hovered cell is a non-public field, read by reflection because the
                // editor interface does not expose it.
                cellLastHover = nwlEditor.GetType().InvokeMember(
                      "_cellLastHover",
                      BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                      null,
                      nwlEditor,
                      null,
                      CultureInfo.CurrentCulture);

                if (cellLastHover == null)
                {
                    continue;
                }

                hoveredCell = pane.HoveredCell;
                var view = (NWLDisplayMode)nwlEditor.GetType().InvokeMember(
                    "View",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                    null,
                    nwlEditor,
                    null,
                    CultureInfo.CurrentCulture);

                return view == NWLDisplayMode.TableDisplay ? nwlEditor : null;
            }

            return null;
        }

        /// <summary>
        /// The cell must implement the related-monitoring-cell interface, which is looked up by
        /// full name with case ignored. Its MonitoringCell, and that cell's Online value, are read
        /// by reflection. The result is true only when both are non-null, and the Online value is
        /// handed back for GetNWLSymbol.
        /// </summary>
        private bool IsMonitoringCellVarRef(object cellLastHover, out object onlineProperty)
        {
            onlineProperty = null;
            if (cellLastHover.GetType().GetInterface("PELTELOR.ElreVia.NWLEditor.IHasRelatedMonitoringCell", true) == null)
            {
                return false;
            }

            var monitoringCell = cellLastHover.GetType().InvokeMember(
                "MonitoringCell",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                null,
                cellLastHover,
                null,
                CultureInfo.CurrentCulture);
            if (monitoringCell == null)
            {
                return false;
            }

            onlineProperty = monitoringCell.GetType().InvokeMember(
                "Online",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                null,
                monitoringCell,
                null,
                CultureInfo.CurrentCulture);

            return onlineProperty != null;
        }

        /// <summary>
        /// Reads the cell's Online value. When its runtime type is the variable-reference online
        /// value, the private _varRef field declared on its base type gives the watch expression.
        /// Any other value is treated as a wrapper whose OriginalValue holds such a value, and the
        /// same field is read from that value's base type.
        /// </summary>
        private string GetNWLSymbol(object cellLastHover)
        {
            const string onlineValeType = "PELTELOR.ElreVia.NWLEditor.NWLVarRefOnlineValue";
            var online = cellLastHover.GetType().InvokeMember(
                        "Online",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                        null,
                        cellLastHover,
                        null,
                        CultureInfo.CurrentCulture);
            var onlineType = online.GetType();
            if (onlineType.ToString().Equals(onlineValeType))
            {
                // The field is read through BaseType because _varRef is declared on the base
                // class, and non-public fields of a base class are not found through the derived
                // type.
                var varRef = onlineType.BaseType.InvokeMember(
                    "_varRef",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null,
                    online,
                    null,
                    CultureInfo.CurrentCulture) as IVarRef;

                return varRef.WatchExpression.ToString();
            }
            
            var innerOnline = online.GetType().InvokeMember(
                "OriginalValue",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                null,
                online,
                null,
                CultureInfo.CurrentCulture);
            var varRefInEnvelope = innerOnline.GetType().BaseType.InvokeMember(
                "_varRef",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                null,
                innerOnline,
                null,
                CultureInfo.CurrentCulture) as IVarRef;

            return varRefInEnvelope.WatchExpression.ToString();
        }

        /// <summary>
        /// NWL monitoring cell含有的text資訊，其格式可能視watch window而定
        /// Varref如果是array型態，可能是arrayname，只顯示特定index，而不是arrayname[index]
        /// </summary>
        private string GetNWLSymbol(object cellLastHover, object onlineProperty)
        {
            // The watch expression is used only when it is a plain variable expression. In every
            // other case the text shown in the hovered cell is returned instead.
            var onlineInnerType = onlineProperty.GetType();
            if (onlineInnerType.ToString()
                .Equals("PELTELOR.ElreVia.NWLEditor.NWLVarRefOnlineValue", StringComparison.CurrentCulture))
            {
                var varRef = onlineInnerType.BaseType.InvokeMember(
                    "_varRef",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null,
                    onlineProperty,
                    null,
                    CultureInfo.CurrentCulture) as IVarRef;

                if (varRef.WatchExpression is IVariableExpression)
                {
                    return varRef.WatchExpression.ToString();
                }
            }

            return cellLastHover.GetType().InvokeMember(
                "Text",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                null,
                cellLastHover,
                null,
                CultureInfo.CurrentCulture).ToString();
        }

        /// <summary>
        /// Maps a hovered cell to the operand it draws. The private GetImplementationObject(false)
        /// gives the network list, and the top-level cell's private _iNumber counts networks from
        /// 1, so 3 selects network index 2. The cell tag, parsed as a long and masked with
        /// ItemIdFlag, identifies the item. A box-tree operand is unwrapped to its operand. Missing
        /// reflected members are logged and give null.
        /// </summary>
        private IOperand GetOperand(INWLEditorView nwlEditor, GfxCell hoveredCell)
        {
            try
            {
                var implementationObject = nwlEditor.GetType().InvokeMember(
                    "GetImplementationObject",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                    null,
                    nwlEditor,
                    new object[] { false },
                    CultureInfo.CurrentCulture) as INWLImplementationObject;
                if (implementationObject == null)
                {
                    return null;
                }

                var topLevelParentCell = hoveredCell.TopLevelParent;
                var iNumber = topLevelParentCell.GetType().InvokeMember(
                    "_iNumber",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null,
                    topLevelParentCell,
                    null,
                    CultureInfo.CurrentCulture);
                if (iNumber == null)
                {
                    return null;
                }

                IOperand operand = null;
                var nwl = implementationObject.GetNetwork(int.Parse(iNumber.ToString(), CultureInfo.InvariantCulture) - 1);
                if (nwl != null)
                {
                    // A tag that does not parse as a long yields null without looking up an item.
                    if (!long.TryParse(hoveredCell.Tag.ToString(), out var cellTag))
                    {
                        return operand;
                    }

                    var item = nwl.GetItemById(cellTag & ItemIdFlag);
                    operand = item is IOperand ? item as IOperand : null;
                    if (operand == null && item is IBoxTreeOperand)
                    {
                        operand = (item as IBoxTreeOperand).Operand;
                    }
                }
                return operand;
            }
            catch (Exception ex) when ((ex is System.MissingFieldException) || (ex is System.MissingMethodException))
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
                return null;
            }
        }

        /// <summary>
        /// Tries three sources in order: a cell that carries an online value, then a monitoring
        /// cell linked to a variable reference, then the operand expression of the network item
        /// under the cell. It returns an empty string when none gives an operand.
        /// </summary>
        private string GetNWLSymbol(INWLEditorView nwlEditor, object cellLastHover, GfxCell hoveredCell)
        {
            if (cellLastHover.GetType().GetInterface("PELTELOR.ElreVia.NWLEditor.IHasOnlineValue", true) != null)
            {
                return GetNWLSymbol(cellLastHover);
            }

            if (IsMonitoringCellVarRef(cellLastHover, out var onlineProperty))
            {
                return GetNWLSymbol(cellLastHover, onlineProperty);
            }

            var operand = GetOperand(nwlEditor, hoveredCell);
            if (operand == null)
            {
                return string.Empty;
            }

            return operand.OperandExpr;
        }

        /// <summary>
        /// 對於有INDEX/INDEX.INDEX形式的變數擷取。
        /// </summary>
        /// <param name="sourcePosition">positiononwatchcell</param>
        /// <param name="exprement">variable</param>
        /// <returns>變數</returns>
        private string GetExprement(DiaSourcePosition sourcePosition, IExprement exprement)
        {
            var symbol = exprement.ToString().Replace(" ", string.Empty);
            try
            {
                var exprementOfScope = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
                    sourcePosition,
                    WhatToFind.Expression,
                    out _);
                if (exprementOfScope != null)
                {
                    var exprementOfScopeString = exprementOfScope.ToString().Replace(" ", string.Empty);
                    var symbolIndex = exprementOfScopeString.IndexOf(symbol);
                    // An index of -1 (not found) or greater than 0 (symbol not at the start) both
                    // return the bare symbol, because a following bracket would not belong to it.
                    if (symbolIndex != 0)
                    {
                        return symbol;
                    }

                    var newStr = exprementOfScopeString.Substring(symbolIndex + symbol.Length);
                    var regex = new Regex("^\\[([^a-z|^A-Z]*)\\]");
                    var result = regex.Match(newStr).ToString();
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        return symbol + result;
                    }
                }

                return symbol;
            }
            catch
            {
                return symbol;
            }
        }

        /// <summary>
        /// 取得IEC Text Editor的變數註解
        /// </summary>
        /// <param name="view">編輯器視窗</param>
        /// <param name="editorObjectGuid">編輯器物件識別碼</param>
        /// <returns>變數註解</returns>
        private string GetIECSymbol(IView view, out Guid editorObjectGuid)
        {
            editorObjectGuid = Guid.Empty;
            var iecEditor = this.GetEditor<IIECTextEditor>(view);
            if (iecEditor != null)
            {
                editorObjectGuid = iecEditor.ObjectGuid;
                var iecSymbol = GetIECSymbol(iecEditor);
                if (!string.IsNullOrEmpty(iecSymbol))
                {
                    return iecSymbol;
                }
            }
            
            var nwlEditor = this.GetEditor<INWLEditorView>(view);
            if (nwlEditor != null)
            {
                var nwlSymbol = GetSnippetIECSymbol(nwlEditor, out editorObjectGuid);
                if (!string.IsNullOrEmpty(nwlSymbol))
                {
                    return nwlSymbol;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 取得IEC Text Editor 裡的註解
        /// </summary>
        /// <param name="iecEditor">IEC Text Editor</param>
        /// <returns>變數註解</returns>
        private string GetIECSymbol(IIECTextEditor iecEditor)
        {
            if (!(iecEditor as Control).Visible)
            {
                return string.Empty;
            }
            
            var pane = iecEditor.Panes[0];
            if (pane == null)
            {
                return string.Empty;
            }
            
            var textArea = Reflection.GetProperty(pane, "TextArea");
            if (textArea == null)
            {
                return string.Empty;
            }
            
            // Control.MousePosition is in screen coordinates, so it has to be converted before
            // XYToOffset can use it.
            var point = (Point)Reflection.InvokeMethod(textArea, "PointToClient", Control.MousePosition);
            int offset = Convert.ToInt32(
                Reflection.InvokeNonUniqueMethod(pane, "XYToOffset", point.X, point.Y, true),
                CultureInfo.InvariantCulture);
            if (offset < 0)
            {
                return string.Empty;
            }

            var doc = Reflection.InvokeMethod(iecEditor, "GetTextDocument", false) as ITextDocument;
            var lineNum = doc.FindLineByOffset(offset);
            if (lineNum < 0)
            {
                return string.Empty;
            }

            var lineId = doc.GetLineId(lineNum);
            // The offset within the line is relative to the line start, as CombinePosition
            // expects, and is narrowed to short.
            var offsetInLine = (short)(offset - doc.GetLineStartOffset(lineNum));
            var combinedPos = PositionHelper.CombinePosition(lineId, offsetInLine);
            var srcPos = new DiaSourcePosition(
                iecEditor.ProjectHandle,
                iecEditor.ObjectGuid,
                combinedPos,
                0);
            var exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
                srcPos,
                WhatToFind.Variable,
                out var scope);
            if ((exprement == null) || (scope == null))
            {
                return string.Empty;
            }

            return GetExprement(srcPos, exprement);
        }

        /// <summary>
        /// 取得IEC Text Editor的變數註解
        /// </summary>
        /// <param name="editorObjectGuid">編輯器物件識別碼</param>
        /// <returns>變數註解</returns>
        private string GetIECSymbol(out Guid editorObjectGuid)
        {
            editorObjectGuid = Guid.Empty;
            var frame17 = APEnvironment.Engine.Frame as IFrame17;
            if (frame17 == null)
            {
                return string.Empty;
            }

            var editorView = frame17.EditorViewInFront;
            if (editorView != null)
            {
                var symbol = GetIECSymbol(editorView, out editorObjectGuid);
                if (!string.IsNullOrEmpty(symbol))
                {
                    return symbol;
                }
            }

            var viewsInFront = frame17.GetViews();
            foreach (var item in viewsInFront)
            {
                // The front editor has already been tried, so it is skipped here.
                if (item == editorView)
                {
                    continue;
                }

                var symbol = GetIECSymbol(item, out editorObjectGuid);
                if (!string.IsNullOrEmpty(symbol))
                {
                    return symbol;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Searches the ladder pane's child controls for a UserControl whose first child is an IEC
        /// text editor. The first such editor decides the result even when it yields an empty
        /// symbol.
        /// </summary>
        private string GetSnippetIECSymbol(IView nwlEditor, out Guid editorObjectGuid)
        {
            editorObjectGuid = Guid.Empty;
            var pane = nwlEditor.Panes[0] as GfxEdControl;
            if (pane == null)
            {
                return string.Empty;
            }
            
            foreach (var item in pane.Controls)
            {
                var remote = item as UserControl;
                if ((remote != null) && (remote.Controls.Count > 0))
                {
                    if (!(remote.Controls[0] is IIECTextEditor iecEditor))
                    {
                        continue;
                    }

                    editorObjectGuid = iecEditor.ObjectGuid;
                    return GetIECSymbol(iecEditor);
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// DATA_TYPE
        /// </summary>
        /// <param name="text">text</param>
        /// <returns>DATA_TYPE 屬性</returns>
        public static string GetAttributeValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            var symbolIndex = text.IndexOf(":");
            if (symbolIndex == -1)
            {
                return string.Empty;
            }

            return text.Substring(symbolIndex + 1);
        }

        /// <summary>
        /// 解析字串為List[Tuple[Int,Int]]格式 eg: ARRAY[1..3,4..23]->[(1,3),(4,23)]
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public List<Tuple<int, int>> ParseTypeInfo(string dataType)
        {
            if (Regex.IsMatch(dataType, ARRAY_REGEX, RegexOptions.IgnoreCase))
            {
                var content = dataType.Substring(dataType.IndexOf('[') + 1, dataType.IndexOf("]") - dataType.IndexOf("[") - 1);
                var items = content.Split(',');
                var list = new List<Tuple<int, int>>();
                foreach (var item in items)
                {
                    var range = item.Replace(" ", "");
                    if (int.TryParse(range.Substring(range.LastIndexOf('.') + 1), out int high) &&
                        int.TryParse(range.Substring(0, range.IndexOf('.')), out int low))
                    {
                        list.Add(new Tuple<int, int>(low, high));
                    }
                }
                return list;
            }
            return new List<Tuple<int, int>>();
        }

        /// <summary>
        /// Removes line breaks, tabs and spaces everywhere in the string, not just at its ends.
        /// </summary>
        public string TrimString(string str)
        {
            return str.Replace("\n", "").Replace("\t", "").Replace("\r", "").Replace(" ", "");
        }

        /// <summary>
        /// Holds the key and value of one parenthesised entry while GetCommentDictionary scans it.
        /// </summary>
        private sealed class PropertyValuePair
        {
            public string Property { get; set; }
            public string Value { get; set; }
        }

        #endregion
    }
}
