using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    partial class FormattedTextProvider
    {
        private IScanner _scanner = null;
        private ILanguageModelManager _languageModelMgr = null;
        private ILanguageModelUtilities _languageModelUtilities = null;
        private IObjectManager20 _objectMgr = null;
        private IEngine _engine = null;

        /// <summary>
        /// The table is static, so each new provider rewrites the same entries and every instance
        /// shares entries added through AddPredefined.
        /// </summary>
        static LDictionary<string, IntelligentInputInfo> _predefinedFormationTable =
           new LDictionary<string, IntelligentInputInfo>();

        public FormattedTextProvider()
        {
            // Each entry holds the template, where the first placeholder starts in it, and how
            // long it is. "IF " puts the start at 3 and "TRUE" gives a length of 4.
            _predefinedFormationTable["IF"] = new IntelligentInputInfo(
                "IF TRUE THEN\n\t;\nELSE\n\t;\nEND_IF",
                "IF ".Length,
                "TRUE".Length);

            _predefinedFormationTable["CASE"] = new IntelligentInputInfo(
                "CASE expression OF\n\tlabel1 :;\nELSE\n\t;\nEND_CASE",
                "CASE ".Length,
                "expression".Length);

            _predefinedFormationTable["FOR"] = new IntelligentInputInfo(
                "FOR i:=0 TO finalvalue BY increment DO\n\t;\nEND_FOR",
                "FOR ".Length,
                "i".Length);

            _predefinedFormationTable["WHILE"] = new IntelligentInputInfo(
                "WHILE TRUE DO\n\t;\nEND_WHILE",
                "WHILE ".Length,
                "TRUE".Length);

            _predefinedFormationTable["REPEAT"] = new IntelligentInputInfo(
                "REPEAT\n\t;\nUNTIL TRUE\nEND_REPEAT",
                "REPEAT\n\t".Length,
                ";".Length);

            // A zero length with the start at the end of the text leaves the caret after the
            // semicolon with nothing selected.
            _predefinedFormationTable["RETURN"] = new IntelligentInputInfo(
                "RETURN;",
                "RETURN;".Length,
                0);

            _predefinedFormationTable["CONTINUE"] = new IntelligentInputInfo(
                "CONTINUE;",
                "CONTINUE;".Length,
                0);

            _predefinedFormationTable["EXIT"] = new IntelligentInputInfo(
                "EXIT;",
                "EXIT;".Length,
                0);

            _predefinedFormationTable["JMP"] = new IntelligentInputInfo(
                "JMP Label1;",
                "JMP ".Length,
                "Label1".Length);

            //Conversion operators
            string[] conversionOperators = this.GetConversionOperators();
            // Conversion operators get a call template. For an operator of length n the selection
            // starts at n + 1, just past the opening parenthesis, and covers "var0".
            if (conversionOperators != null)
            {
                foreach (string op in conversionOperators)
                {
                    // Any keyword of the same name set earlier is overwritten here.
                    _predefinedFormationTable[op] = new IntelligentInputInfo(
                        String.Format(CultureInfo.CurrentCulture, "{0}(var0)", op),
                        op.Length + 1,
                        "var0".Length);
                }
            }

        }

        /// <summary>
        /// Only adds a key that is not already there, so predefined and earlier entries always win.
        /// Keys are looked up upper-case, so a mixed-case key here is never found.
        /// </summary>
        public void AddPredefined(string inputKey, string format, int selectionStart, int selectionLength)
        {
            if (!_predefinedFormationTable.ContainsKey(inputKey))
            {
                _predefinedFormationTable[inputKey] =
                    new IntelligentInputInfo(format, selectionStart, selectionLength);
            }
        }
        /// <summary>
        /// Builds the formatted text for inserting an extended element.
        /// </summary>
        /// <param name="textEditor">The text editor.</param>
        /// <param name="sInputKey">The text up to the current cursor position.</param>
        /// <param name="indentChars">indent char</param>
        /// <param name="depressAutoDeclare">is auto declare </param>
        /// <param name="selectionStart">outer parameter 选择起始值</param>
        /// <param name="selectionLength">outer parameter 选中长度</param>
        /// <returns>Returns to the formatted text</returns>
        public string GetFormattedTextInfo(IEditor textEditor, string sInputKey, string indentChars, bool depressAutoDeclare, out int selectionStart, out int selectionLength)
        {
            StringBuilder result = new StringBuilder();
            // Default values
            selectionStart = -1;
            // -1 for both tells the caller that nothing should be selected, and comes with an
            // empty result.
            selectionLength = -1;

            // Get complete format string for current input key
            IntelligentInputInfo  formationInfo = GetFormationInfo(sInputKey, depressAutoDeclare, textEditor);

            if (formationInfo == null)
            {
                return result.ToString();
            }
            // Split it into several lines
            string[] formatStrings = formationInfo.Format.Split('\n');
            // This helps to keep track of the current string position
            int currentPosition = formatStrings[0].Length;
            int countIndents = 0;
            // Format string for the first line
            result.Append(formatStrings[0]);
            // Format strings for the subsequent lines - indentation is needed
            for (int i = 1; i < formatStrings.Length; i++)
            {
                // AppendLine writes Environment.NewLine, which is two characters on Windows, and
                // the selection offset below allows for its full length on each counted line.
                result.AppendLine();
                result.Append(indentChars);
                result.Append(formatStrings[i]);

                // The index is only shifted if the substitution is within the current line
                if (currentPosition < formationInfo.SelectionStart)
                {
                    // Needed for correct calculation of the new start index
                    countIndents++;
                    // The 1 is the '\n' dropped by Split. Only lines that end before the selection
                    // start add indentation ahead of it.
                    currentPosition += 1 + formatStrings[i].Length;
                }
            }

            // New start index
            selectionStart = formationInfo.SelectionStart + countIndents * (indentChars.Length + Environment.NewLine.Length - 1);
            selectionLength = formationInfo.SelectionLength;

            return result.ToString();
        }

        /// <summary> 获取符合条件的签名 </summary>
        /// <param name="textEditor"></param>
        /// <param name="typeOrInstance"></param>
        /// <param name="isInstance"></param>
        private ISignature GetSignature(IEditor textEditor, string typeOrInstance, out bool isInstance)
        {
            isInstance = false;
            if (textEditor == null)
            {
                return null;
            }
            Guid applicationObjGuid = this.GetApplicationOfEditor(textEditor);
            IPreCompileContext preCompileContext = LanguageModelMgr.GetPrecompileContext(applicationObjGuid);
            if (preCompileContext == null)
            {
                return null;
            }
            ISignature signature = Getsig(textEditor, preCompileContext, typeOrInstance, out isInstance);
            return signature;
        }

        /// <summary> 获取符合条件的签名 </summary>
        /// <param name="textEditor"></param>
        /// <param name="preCompileContext"></param>
        /// <param name="typeOrInstance"></param>
        /// <param name="isInstance"></param>
        /// <returns></returns>
        private ISignature Getsig(IEditor textEditor, IPreCompileContext preCompileContext, string typeOrInstance, out bool isInstance)
        {
            isInstance = false;
            ISignature signature = null;
            // This assumes a primary project is open, because PrimaryProject is used without a
            // null check.
            int projectHandle = this.Engine.Projects.PrimaryProject.Handle;
            Guid guidEditor = textEditor.ObjectGuid;
            IIdentifierInfo[] nifo = preCompileContext.GetIdentifierInfo(guidEditor, typeOrInstance);
            if (nifo != null && nifo.Length > 0)
            {
                // Only the first match counts. If that entry is not IIdentifierInfo2, iifo is null
                // and the next line throws.
                IIdentifierInfo2 iifo = nifo[0] as IIdentifierInfo2;
                // A variable means the text names an instance, so its signature is taken from the
                // variable's type rather than from the identifier.
                if (iifo.Variable != null)
                {
                    isInstance = true;
                    this.ObtainSignature(iifo, projectHandle, guidEditor, ref signature);
                }
                else
                {
                    signature = iifo.Signature;
                }
            }
            // A search by name is the fallback when the precompile lookup finds nothing. The first
            // match wins.
            if (signature == null)
            {
                ISignature[] signs = LanguageModelMgr.FindSignaturesByName(projectHandle, guidEditor, typeOrInstance);
                if (signs != null && signs.Length > 0)
                {
                    signature = signs[0];
                }
            }
            return signature;
        }

        /// <summary>
        /// Creates the instance name for a function or feature block instance,
        /// which should be declared automatically.
        /// </summary>
        /// <param name="typeName">The declaration type.</param>
        /// <returns>Returns to the name of the instance.</returns>
        private string DeclareInstanceName(string typeName)
        {
            // The type name is returned unchanged as the instance name.
            return typeName;
        }

        /// <summary>
        /// Retrieves the format string and selection information for the passed input key. 
        /// </summary>
        /// <param name="sTextToFormat">Input key.</param>
        /// <param name="depressAutoDeclare">Flag for activating / deactivating the automatic declaration of
        /// variables.</param>
        /// <param name="textEditor">The text editor.</param>
        /// <returns>Returns to the message about thememo area information, thus complete format string and
        /// selection information for the passed input key.</returns>
        private IntelligentInputInfo GetFormationInfo(string sTextToFormat, bool depressAutoDeclare, IEditor textEditor)
        {
            // Only the lookup key is trimmed and upper-cased, so "if " matches "IF". The original
            // text goes on to the signature lookup.
            string sTextToFormatUpper = sTextToFormat.Trim().ToUpper(CultureInfo.InvariantCulture);
            IntelligentInputInfo formationInfo;

            // If it is one of the predefined keys, return the directly associated format string.
            if (_predefinedFormationTable.ContainsKey(sTextToFormatUpper))
            {
                formationInfo = _predefinedFormationTable[sTextToFormatUpper];
            }
            // This is not a predefined key: Determine format string from key information
            else
            {
                formationInfo = GetIntelligentInputInfo(sTextToFormat, depressAutoDeclare, textEditor);
            }
        
            return formationInfo;
        }
        /// <summary>
        /// Retrieves the suitable IPLC formatter for the passed signature.
        /// </summary>
        /// <param name="signature">Current signatur.</param>
        /// <param name="inputAssistantTarget">The IDE editor to be used.</param>
        /// <returns>Returns to the suitable IEC formatter for the passed signature</returns>
        private IInputAssistantArgumentsFormatter GetInputFormatter(ISignature signature, IInputAssistantTarget inputAssistantTarget)
        {
            Operator operator1 = signature.POUType;

            // FUNC is tested apart from the switch. Any POU type not listed gets no formatter, and
            // then no template is built.
            if (Isfunction(operator1))
            {
                return inputAssistantTarget.FunctionArgumentsFormatter;
            }

            switch (operator1)
            {
                case Operator.ACT:
                    return inputAssistantTarget.ActionArgumentsFormatter;
                case Operator.METH:
                    return inputAssistantTarget.MethodArgumentsFormatter;
                case Operator.PRG:
                    return inputAssistantTarget.ProgramArgumentsFormatter;
                case Operator.FB:
                    return inputAssistantTarget.FunctionBlockArgumentsFormatter;
            }

            return null;
        }

        /// <summary>
        /// Determines if an operator is a function or an action.
        /// </summary>
        /// <param name="poutype">The operator, which should be checked.</param>
        /// <returns>Return a value indicating whether the passed operator refers to a function.</returns>
        private bool Isfunction(Operator poutype)
        {
            return poutype == Operator.FUNC;
        }

        /// <summary>
        /// Determine the format of the WriteResult messages for the passed input key.
        /// </summary>
        /// <param name="sTextToFormat">Input key.</param>
        /// <param name="depressAutoDeclare">Flag for activating / deactivating the automatic declaration of
        /// variables.</param>
        /// <param name="textEditor">The text editor.</param>
        /// <returns>Returns to the message WriteResult thus format the passed input key. Return null if
        /// no formation is calculated.</returns>
        private IntelligentInputInfo GetIntelligentInputInfo(string sTextToFormat, bool depressAutoDeclare, IEditor textEditor)
        {
            // Case is kept here because the name becomes part of the inserted text.
            string text = sTextToFormat.Trim();

            // In the declaration editor IPLC content is input completely otherwise
            if (textEditor is IInputAssistantTarget3 && ((IInputAssistantTarget3)textEditor).IsDeclarationEditor())
            {
                return null;
            }

            // Get the signature and determine if the key refers to an instance name
            ISignature signature = GetSignature(textEditor, text, out bool flag);
            // Alias signatures are resolved to their target before the POU type is checked, since
            // the alias itself may not carry the right type.
            this.ResolveAlias(ref signature, textEditor);

            if (signature == null)
            {
                return null;
            }
            // At this point, we need a suitable IPLC editor to retrieve the appropriate InputFormatter.
            if (!(textEditor is IInputAssistantTarget))
            {
                return null;
            }
            IInputAssistantTarget inputAssistantTarget = textEditor as IInputAssistantTarget;
            IInputAssistantArgumentsFormatter inputFormatter = GetInputFormatter(signature, inputAssistantTarget);

            if (inputFormatter == null)
            {
                return null;
            }

            string format = null;
            // The position of the last '.' separates an instance path from a method or action
            // name. A value of -1 or 0 means there is no usable prefix.
            int num = text.LastIndexOf('.');
            if (!depressAutoDeclare)
            {
                format = this.GetInstanceName(flag, signature, num, textEditor, text);
            }
            if (string.IsNullOrEmpty(format))
            {
                format = text;
            }
            // The formatter's CRLF is turned into LF so that GetFormattedTextInfo can split on
            // '\n' and put back its own line breaks and indentation.
            string text5 = format + inputFormatter.FormatString(signature).Replace("\r\n", "\n");

            // The caret is placed just after the first ":=" (an input argument), or else after
            // "=>" (an output). It selects one character. With neither, it goes to the end with
            // nothing selected.
            int num2 = text5.IndexOf(":=", StringComparison.Ordinal);
            int nSelectionStart = this.GetnSelectionStart(num2, 2, text5);
            int nSelectionLength = this.GetnSelectionLength(num2, text5);

            return new IntelligentInputInfo(text5, nSelectionStart, nSelectionLength);
        }

        private void ResolveAlias(ref ISignature signature, IEditor textEditor)
        {
            if (signature != null && signature.GetFlag(SignatureFlag.TO_BE_RESOLVED))
            {
                Guid applicationObjGuid = this.GetApplicationOfEditor(textEditor);
                IPreCompileContext preCompileContext = LanguageModelMgr.GetPrecompileContext(applicationObjGuid);
                if (preCompileContext != null)
                {
                    IPrecompileScope6 precompileScope = preCompileContext.CreatePrecompileScope(textEditor.ObjectGuid) as IPrecompileScope6;
                    IPreCompileUtilities7 preCompileUtilities = LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities7;
                    signature = preCompileUtilities.ResolveAlias(signature, precompileScope);
                }
            }
        }

        private int GetnSelectionStart(int num2, int stride, string text5)
        {
            if (num2 >= 0)
            {
                return num2 + stride;
            }
            // This search is culture-sensitive, unlike the ordinal search for ":=".
            int num3 = text5.IndexOf("=>", StringComparison.CurrentCulture);
            if (num3 >= 0)
            {
                return num3 + stride;
            }
            return text5.Length;
        }

        private int GetnSelectionLength(int num2, string text5)
        {
            if (num2 >= 0)
            {
                return 1;
            }
            if (text5.IndexOf("=>", StringComparison.CurrentCulture) >= 0)
            {
                return 1;
            }
            return 0;
        }



        private string GetInstanceName(bool isinstance, ISignature signature, int num,IEditor textEditor, string text)
        {
            // For an FB type used without an instance, the type name takes the place of the typed
            // text.
            if (!isinstance && signature.POUType == Operator.FB)
            {
                string typeName = DeclareInstanceName(signature.OrgName);
                if (!string.IsNullOrEmpty(typeName))
                {
                    return typeName;
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (signature.POUType == Operator.METH || signature.POUType == Operator.ACT)
            {
                // For a method or action called on an FB type, the prefix is swapped for the type
                // name and the ".member" suffix is kept.
                if (num > 0)
                {
                    ISignature signature2 = GetSignature(textEditor, text.Substring(0, num), out bool flag);
                    if (signature2 != null && signature2.POUType == Operator.FB)
                    {
                        string typeName = DeclareInstanceName(signature2.OrgName);
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            /*Method name + suffix (for autodeclaration of variables)*/
                            return typeName + text.Substring(num);
                        }
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Retrieves all conversion operators
        /// </summary>
        /// <returns>Returns to the contained conversion operators</returns>
        private string[] GetConversionOperators()
        {
            return Scanner.GetConversionOperators();
        }
        /// <summary>
        /// Retrieves this scanner.
        /// </summary>
        private IScanner Scanner
        {
            get
            {
                if (_scanner == null)
                {
                    // A single scanner over empty text is created lazily and serves only for the
                    // list of conversion operators.
                    _scanner = LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
                }
                return _scanner;
            }
        }

        private Guid GetApplicationOfEditor(IEditor editor)
        {
            // This walks up the parent chain until an application object is found. If a parent is
            // missing first, the result is Guid.Empty, which then produces no precompile context.
            IMetaObjectStub metaObjectStub = ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
            bool isApplicationObj = false;
            while (!isApplicationObj)
            {
                if (!ObjectMgr.ExistsObject(editor.ProjectHandle, metaObjectStub.ParentObjectGuid))
                {
                    return Guid.Empty;
                }
                metaObjectStub = ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, metaObjectStub.ParentObjectGuid);
                isApplicationObj = typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType);
            }
            return metaObjectStub.ObjectGuid;
        }

        protected ILanguageModelManager LanguageModelMgr
        {
            get
            {
                if (_languageModelMgr == null)
                {
                    _languageModelMgr = PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr;
                }
                return _languageModelMgr;
            }
        }

        protected ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                if (_languageModelUtilities == null)
                {
                    _languageModelUtilities = ComponentManager.Singleton.GetSystemInstance<ILanguageModelUtilities>();
                }
                return _languageModelUtilities;
            }
        }

        protected IObjectManager20 ObjectMgr
        {
            get
            {
                if (_objectMgr == null)
                {
                    _objectMgr = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr as IObjectManager20;
                }
                return _objectMgr;
            }
        }

        protected IEngine Engine
        {
            get
            {
                if (_engine == null)
                {
                    _engine = PELTELOR.ElreVia.Core.SystemInstances.Engine;
                }
                return _engine;
            }
        }
    }

    /// <summary>
    /// This is an immutable template together with the placeholder selection, measured in
    /// characters of the unindented Format.
    /// </summary>
    class IntelligentInputInfo
    {
        internal IntelligentInputInfo(string sFormat, int nSelectionStart, int nSelectionLength)
        {
            this.Format = sFormat;
            this.SelectionStart = nSelectionStart;
            this.SelectionLength = nSelectionLength;
        }

        internal string Format { get; private set; }

        internal int SelectionStart { get; private set; }

        internal int SelectionLength { get; private set; }
    }
}
