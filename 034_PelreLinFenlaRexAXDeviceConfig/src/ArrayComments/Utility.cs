/*
 * Static helpers for array comments. They cover escape codes for bracket and separator characters,
 * parsing the index part of an expression, and reading attribute values. They also list element
 * names of one- to three-dimensional arrays up to a limit, find an object's application and
 * whether it is logged in, and resolve user-defined alias types to the type they stand for. The
 * two escape tables are filled in the static constructor.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.TabularDeclarationEditor;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using PelreLin.FenlaRex.CommonUtilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    internal static class Utility
    {
        private enum ArrayDim 
        {
            Dim1 = 1, Dim2 = 2, Dim3 = 3
        }

        public static readonly string COMMENT_PREFIX = "SUB__CMT";
        public static readonly string DATA_TYPE_PREFIX = "DATA__TYPE";
        /// <summary>
        /// Cell positions in a declaration row's CellValues; SaveCurrentComment reads the variable
        /// name at NAME_COLUMN_INDEX.
        /// </summary>
        public static readonly int NAME_COLUMN_INDEX = 2;
        public static readonly int ATTRIBUTES_COLUMN_INDEX = 7;
        public static readonly int COMMENT_COLUMN_INDEX = 6;
        public static readonly int DATA_TYPE_COLUMN_INDEX = 4;
        /// <summary>
        /// Edit hint text followed by a CRLF line break.
        /// </summary>
        public static readonly string HINT = string.Format("{0}\r\n", Resource.EDIT_HINT);
        /// <summary>
        /// Map each bracket, parenthesis and brace to its escape code and back; '|' has an escape
        /// code but no table entry.
        /// </summary>
        private static Dictionary<string, string> ESCAPE = new Dictionary<string, string>();
        private static Dictionary<string, string> DE_ESCAPE = new Dictionary<string, string>();
        /// <summary>
        /// Each escape is '$' plus the character code as uppercase hex, e.g. '[' (code 91) becomes
        /// "$5B".
        /// </summary>
        public static readonly string ESC_BRACKET_LEFT = GetCharCode('[');
        public static readonly string ESC_BRACKET_RIGHT = GetCharCode(']');
        public static readonly string ESC_PARENTHESES_LEFT = GetCharCode('(');
        public static readonly string ESC_PARENTHESES_RIGHT = GetCharCode(')');
        public static readonly string ESC_BRACES_LEFT = GetCharCode('{');
        public static readonly string ESC_BRACES_RIGHT = ESC_BRACES_RIGHT = GetCharCode('}');
        public static readonly string ESC_SPLITER = GetCharCode('|');

        /// <summary>
        /// Static field initializers run before this body, so every ESC_ value is already set when
        /// added here.
        /// </summary>
        static Utility()
        {
            ESCAPE.Add('['.ToString(CultureInfo.InvariantCulture), ESC_BRACKET_LEFT);
            ESCAPE.Add(']'.ToString(CultureInfo.InvariantCulture), ESC_BRACKET_RIGHT);
            ESCAPE.Add('('.ToString(CultureInfo.InvariantCulture), ESC_PARENTHESES_LEFT);
            ESCAPE.Add(')'.ToString(CultureInfo.InvariantCulture), ESC_PARENTHESES_RIGHT);
            ESCAPE.Add('{'.ToString(CultureInfo.InvariantCulture), ESC_BRACES_LEFT);
            ESCAPE.Add('}'.ToString(CultureInfo.InvariantCulture), ESC_BRACES_RIGHT);

            DE_ESCAPE.Add(ESC_BRACKET_LEFT, '['.ToString(CultureInfo.InvariantCulture));
            DE_ESCAPE.Add(ESC_BRACKET_RIGHT, ']'.ToString(CultureInfo.InvariantCulture));
            DE_ESCAPE.Add(ESC_PARENTHESES_LEFT, '('.ToString(CultureInfo.InvariantCulture));
            DE_ESCAPE.Add(ESC_PARENTHESES_RIGHT, ')'.ToString(CultureInfo.InvariantCulture));
            DE_ESCAPE.Add(ESC_BRACES_LEFT, '{'.ToString(CultureInfo.InvariantCulture));
            DE_ESCAPE.Add(ESC_BRACES_RIGHT, '}'.ToString(CultureInfo.InvariantCulture));
        }

        private static string GetCharCode(char c)
        {
            int value = c;
            // "X2" gives at least two hex digits; codes above 255 produce longer strings.
            return "$" + value.ToString("X2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the bracketed index of the last member in a dotted expression, with spaces
        /// removed. For example, "a.b[1].c[2, 3]" is cut at its last ']', then after its last '.',
        /// giving "c[2, 3]". It is then taken from its first '[', giving "[2,3]". Text after the
        /// last ']' is dropped, so "x[1].y" gives "[1]". Blank input or text without ']' or '['
        /// gives an empty string.
        /// </summary>
        public static string GetArrayIndex(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            int index = text.LastIndexOf(']');
            if (index == -1)
            {
                return string.Empty;
            }

            text = text.Substring(0, index + 1);

            index = text.LastIndexOf('.');
            if (index == text.Length - 1)
            {
                return string.Empty;
            }

            if (index != -1)
            {
                text = text.Substring(index + 1);
            }            

            index = text.IndexOf('[');
            if (index == -1)
            {
                return string.Empty;
            }

            return text.Substring(index).Replace(" ", "");
        }

        /// <summary>
        /// Escapes only '|' to ESC_SPLITER; null or empty input is returned as is, so null stays
        /// null.
        /// </summary>
        public static string GetEscapeSpliter(string comment) 
        {
            if (string.IsNullOrEmpty(comment)) 
            {
                return comment;
            }

            if (comment.Contains('|')) 
            {
                comment = comment.Replace('|'.ToString(CultureInfo.InvariantCulture), ESC_SPLITER);
            }

            return comment;
        }

        /// <summary>
        /// Walks up parent links, testing each parent's object type, and returns the first
        /// application found. The starting object itself is never tested. Guid.Empty comes back
        /// when the root is reached without one.
        /// </summary>
        public static Guid GetAncestorApplicationGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);

                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns everything after the first ':' without trimming, e.g. "key: value" gives "
        /// value"; no colon or blank input gives an empty string.
        /// </summary>
        public static string GetAttributeValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            int index = text.IndexOf(":");
            if (index == -1)
            {
                return string.Empty;
            }

            return text.Substring(index + 1);
        }

        /// <summary>
        /// Takes the first cell whose runtime type is named ExpressionData, compared ignoring case,
        /// and returns its _stDisplayExpression field read by reflection. A row without such a cell
        /// gives an empty string.
        /// </summary>
        public static string GetDisplayExpression(TreeTableViewNode node)
        {
            foreach (var col in node.CellValues)
            {
                if (!col.GetType().Name.Equals("ExpressionData", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                string expression = Reflection.GetPrivateFieldValue(col, "_stDisplayExpression").ToString();

                return expression;
            }

            return string.Empty;
        }

        /// <summary>
        /// Names keep a space after each comma, e.g. "[1, 0]", unlike GetArrayIndex, which strips
        /// spaces. maxCount is the full element count while the list stops at limitCount. More than
        /// three dimensions give an empty list and maxCount 0.
        /// </summary>
        public static List<string> GetArrayElementNameList(IPrecompileScope scope, IArrayType arrayType, int limitCount, out int maxCount)
        {
            maxCount = 0;

            switch (arrayType.Dimensions.Length)
            {
                case 1:
                    return GetArray1DimElementNameList(scope, arrayType, limitCount, out maxCount);
                case 2:
                    return GetArray2DimElementNameList(scope, arrayType, limitCount, out maxCount);
                case 3:
                    return GetArray3DimElementNameList(scope, arrayType, limitCount, out maxCount);
                default:
                    return new List<string>();
            }
        }

        private static List<string> GetArray1DimElementNameList(IPrecompileScope scope, IArrayType arrayType, int limitCount, out int maxCount)
        {
            List<string> itemList = new List<string>();
            int low, high;
            maxCount = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[0], scope, out low, out high);

            int index = 0;
            // The limit is checked after adding, so a limitCount of zero or less still yields the
            // first element when the range is not empty.
            for (int i = low; i <= high; i++)
            {
                itemList.Add(string.Format(CultureInfo.InvariantCulture, "[{0}]", i));
                index++;
                if (index >= limitCount)
                {
                    break;
                }
            }

            return itemList;
        }

        private static List<string> GetArray2DimElementNameList(IPrecompileScope scope, IArrayType arrayType, int limitCount, out int maxCount)
        {
            List<string> itemList = new List<string>();
            int low1, high1;
            int count1 = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[0], scope, out low1, out high1);
            int low2, high2;
            int count2 = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[1], scope, out low2, out high2);
            // Names are produced in row-major order, with the last index varying fastest. With
            // ranges 1..2 and 0..1 and limitCount 3, the list is [1, 0], [1, 1], [2, 0]. maxCount
            // is the product of the counts GetArrayDimension returns.
            maxCount = count1 * count2;

            int index = 0;
            bool flag = false;
            for (int i = low1; i <= high1; i++)
            {
                for (int j = low2; j <= high2; j++)
                {
                    itemList.Add(string.Format(CultureInfo.InvariantCulture, "[{0}, {1}]", i, j));
                    index++;
                    if (index >= limitCount)
                    {
                        flag = true;
                        break;
                    }
                }

                // The flag carries the inner break out of the outer loop.
                if (flag)
                {
                    break;
                }
            }

            return itemList;
        }

        private static List<string> GetArray3DimElementNameList(IPrecompileScope scope, IArrayType arrayType, int limitCount, out int maxCount)
        {
            List<string> itemList = new List<string>();
            int low1, high1;
            int count1 = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[0], scope, out low1, out high1);
            int low2, high2;
            int count2 = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[1], scope, out low2, out high2);
            int low3, high3;
            int count3 = APEnvironment.IECCommentUtility.GetArrayDimension(arrayType.Dimensions[2], scope, out low3, out high3);
            // Same scheme as the two-dimensional case with a third, fastest-varying index; the
            // flag ends all three loops once limitCount names exist.
            maxCount = count1 * count2 * count3;

            int index = 0;
            bool flag = false;
            for (int i = low1; i <= high1; i++)
            {
                for (int j = low2; j <= high2; j++)
                {
                    for (int k = low3; k <= high3; k++)
                    {
                        itemList.Add(string.Format(CultureInfo.InvariantCulture, "[{0}, {1}, {2}]", i, j, k));
                        index++;
                        if (index >= limitCount)
                        {
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        break;
                    }
                }

                if (flag)
                {
                    break;
                }
            }

            return itemList;
        }

        /// <summary>
        /// Online means the online manager returns the application and it reports being logged in;
        /// any other case counts as offline.
        /// </summary>
        public static bool IsApplicationOnline(Guid applicationGuid)
        {
            IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(applicationGuid);

            return onlineApplication != null && onlineApplication.IsLoggedIn;
        }

        /// <summary>
        /// Resolves the object edited in the active view. It returns null when there is no frame,
        /// the active view is not an editor view, or the view has no editor.
        /// </summary>
        public static IMetaObjectStub GetMetaObjectStub()
        {
            if (APEnvironment.Engine.Frame == null)
            {
                return null;
            }

            IEditorView view = APEnvironment.Engine.Frame.ActiveView as IEditorView;
            if (view == null || view.Editor == null)
            {
                return null;
            }

            return APEnvironment.ObjectMgr.GetMetaObjectStub(view.Editor.ProjectHandle, view.Editor.ObjectGuid);
        }

        /// <summary>
        /// Follows a chain of type signatures that each wrap exactly one member, looking up each
        /// user-defined member type globally, and returns the last member type seen. A first
        /// signature that is not a single-member type gives null; a failed lookup ends the loop
        /// with the last type found.
        /// </summary>
        private static IType ResolveAliasToBaseType(IPrecompileScope2 scope, ISignature aliasSign)
        {
            IType finalType = null;

            while (aliasSign != null && aliasSign.GetFlag(SignatureFlag.IsType))
            {
                IVariable[] variables = aliasSign.All;
                if (variables.Length != 1)
                {
                    break; // Not a simple alias (e.g., an enum)
                }

                finalType = variables[0].Type;

                if (!(finalType is IUserdefType2))
                {
                    break; // We've reached a primitive or array type
                }

                if (finalType is not IUserdefType2 userType)
                {
                    return null;
                }

                aliasSign = scope.FindSignatureGlobal(userType.NameExpression);
            }

            return finalType;
        }

        /// <summary>
        /// Types that are not user-defined come back unchanged. A user-defined type is replaced by
        /// its resolved type when a scope is given and its name maps to a type signature. Otherwise
        /// the input is returned.
        /// </summary>
        public static IType GetRealType(IPrecompileScope2 precompileScope, IType _type)
        {
            if (_type.Class != TypeClass.Userdef)
            {
                return _type;
            }

            // The cast relies on Userdef types implementing IUserdefType2; otherwise userType is
            // null and reading NameExpression throws.
            IUserdefType2 userType = _type as IUserdefType2;

            if (precompileScope != null)
            {
                ISignature signature = precompileScope.FindSignatureGlobal(userType.NameExpression);

                if (signature != null && signature.GetFlag(SignatureFlag.IsType))
                {
                    // Resolve the alias to its final type.
                    IType resolvedType = ResolveAliasToBaseType(precompileScope, signature);
                    if (resolvedType != null)
                    {
                        return resolvedType;
                    }
                }
            }

            return _type;
        }
    }
}
