using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    /// <summary>
    /// Holds one declaration object and one language-model manager for its lifetime, and keeps the
    /// messages and validity from the most recent Parse call until the next one.
    /// </summary>
    internal class VarDeclareObjectParser : IVarDeclareObjectParser
    {
        #region Field

        /// <summary>
        /// Joins the names of a multi-name declaration such as "a, b : INT" into one Name ("a,b").
        /// TryAddOnlineVars splits that Name on ',' again.
        /// </summary>
        public const string VAR_SEPARATOR = ",";
        /// <summary>
        /// Put back after a removed declaration when other text followed it on the same line.
        /// </summary>
        private const string NEW_LINE = "\n";

        /// <summary>
        /// The source of both the snippet that Parse reads and the text document that
        /// ReplaceDeclaration edits.
        /// </summary>
        private readonly IVarDeclObject _varDeclObj;
        private readonly ILanguageModelManager _languageModelManager;
        /// <summary>
        /// Messages are appended by CheckStatementError and compared by reference, so the same
        /// message object is stored only once.
        /// </summary>
        private readonly List<IMessage> _compiledMessage;

        /// <summary>
        /// Set to false only when no IParser5 can be created or the parsed root holds no
        /// statements. Parse sets it back to true at the start of each call.
        /// </summary>
        private bool _isValid;
        #endregion

        #region Constructor
        public VarDeclareObjectParser(IVarDeclObject varDeclObj, ILanguageModelManager languageModelManager)
        {
            _compiledMessage = new List<IMessage>();
            _varDeclObj = varDeclObj;
            _languageModelManager = languageModelManager;
            _isValid = true;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Exposes the live list rather than a copy, so callers see every message added during a
        /// Parse and the clearing that starts the next one.
        /// </summary>
        public List<IMessage> CompiledMessage => _compiledMessage;

        /// <summary>
        /// Before any Parse this returns false, because the constructor starts _isValid as true and
        /// the list empty.
        /// </summary>
        public bool HasError()
        {
            return !_isValid || CompiledMessage.Any();
        }

        /// <summary>
        /// Same path as the exporter overload, but records keep their declared values and no
        /// persistent GVL variables are added.
        /// </summary>
        public List<VarDeclaration> Parse()
        {
            CompiledMessage.Clear();
            _isValid = true;
            var variables = new List<VarDeclaration>();
            var parser = CreateParser();
            if (parser == null)
            {
                _isValid = false;
                return variables;
            }
            // A root that is not an ISequenceStatement becomes null here, which
            // IsSequenceStatementEmpty treats as empty, so the result is invalid.
            var rootStatement = parser.ParseVariableDeclarationList() as ISequenceStatement;
            if (IsSequenceStatementEmpty(rootStatement))
            {
                _isValid = false;
                return variables;
            }

            return ParseSequenceStatement(rootStatement);
        }

        /// <summary>
        /// persistentGVLVars may be null. When it is given, its matching entries are placed in the
        /// result before the parsed declarations.
        /// </summary>
        public List<VarDeclaration> Parse(OnlineVarsExporter exporter, List<VarDeclaration> persistentGVLVars = null)
        {
            CompiledMessage.Clear();
            _isValid = true;
            var variables = new List<VarDeclaration>();
            var parser = CreateParser();

            if (parser == null)
            {
                _isValid = false;
                return variables;
            }
            var rootStatement = parser.ParseVariableDeclarationList() as ISequenceStatement;

            if (IsSequenceStatementEmpty(rootStatement))
            {
                _isValid = false;
                return variables;
            }

            // The exporter is passed down to every declaration list, so each record can be
            // replaced by its online values.
            return ParseSequenceStatement(rootStatement, exporter, persistentGVLVars);
        }

        /// <summary>
        /// Does not touch CompiledMessage or _isValid, so calling it does not change HasError.
        /// </summary>
        public bool HasVariableDeclaration()
        {
            var parser = CreateParser();
            if (parser == null)
            {
                return false;
            }
            // Variables from the new-mode object count even when the snippet declares none. This
            // check runs only after a parser was created, though, so a null parser still returns
            // false.
            var newMdoeObj = OnlineVarsHelper.GetNewModeObject();
            if (newMdoeObj != null && newMdoeObj.GetNewModeVarList().Count > 0)
            {
                return true;
            }
            // Parsing happens only when the new-mode object is missing or has an empty list.
            var rootStatement = parser.ParseVariableDeclarationList() as ISequenceStatement;

            return HasVariableDeclarationStatement(rootStatement);
        }

        /// <summary>
        /// True as soon as any top-level statement, either a POU declaration or a bare declaration
        /// list, holds at least one variable declaration.
        /// </summary>
        private bool HasVariableDeclarationStatement(ISequenceStatement rootStatement)
        {
            if (IsSequenceStatementEmpty(rootStatement))
            {
                return false;
            }
            foreach (var statement in rootStatement.Statements)
            {
                // Each statement is tried under both interfaces. The wrong cast gives null, and
                // the overloads return false for null.
                if (HasVariableDeclarationStatement(statement as IPOUDeclarationStatement))
                {
                    return true;
                }
                if (HasVariableDeclarationStatement(statement as IVariableDeclarationListStatement))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A POU with no declaration lists, or with a null list, counts as declaring nothing.
        /// </summary>
        private bool HasVariableDeclarationStatement(IPOUDeclarationStatement pouDeclSmt)
        {
            if (pouDeclSmt == null)
            {
                return false;
            }

            if (pouDeclSmt.DeclarationLists == null || pouDeclSmt.DeclarationLists.Count == 0)
            {
                return false;
            }
            
            // Stops at the first list that holds a variable declaration.
            return pouDeclSmt.DeclarationLists.Exists(v => HasVariableDeclarationStatement(v));
        }

        private bool HasVariableDeclarationStatement(IVariableDeclarationListStatement varLstSmt)
        {
            if (varLstSmt == null)
            {
                return false;
            }
            // The inner statements are read through reflection. If the property is missing, the
            // list counts as empty.
            var varListSmt = GetSequenceStatement(varLstSmt);
            if (varListSmt != null && varListSmt.Statements != null)
            {
                return varListSmt.Statements.Any(i => i is IVariableDeclarationStatement);
            }

            return false;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Top-level statements can be POU declarations, declaration lists or bare declarations.
        /// Only the first two produce records, and bare declarations only add their messages.
        /// </summary>
        private List<VarDeclaration> ParseSequenceStatement(ISequenceStatement rootStatement)
        {
            var variables = new List<VarDeclaration>();
            if (IsSequenceStatementEmpty(rootStatement))
            {
                return variables;
            }
            // The casts below are independent checks, so a statement that implemented more than
            // one of these interfaces would be handled by each matching branch.
            foreach (var statement in rootStatement.Statements)
            {
                var pouDeclSmt = statement as IPOUDeclarationStatement;
                if (pouDeclSmt != null && pouDeclSmt.DeclarationLists != null)
                {
                    CheckStatementError(pouDeclSmt);
                    pouDeclSmt.DeclarationLists.ForEach(smts =>
                    {
                        variables.AddRange(ParseVariableDeclarationStatementList(smts, null));
                    });
                }
                var varListSmt = statement as IVariableDeclarationListStatement;
                if (varListSmt != null)
                {
                    var varList = ParseVariableDeclarationStatementList(varListSmt, null);
                    variables.AddRange(varList);
                }
                // Bare declarations are not turned into records, but their errors still make
                // HasError true.
                if (statement is IVariableDeclarationStatement)
                {
                    CheckStatementError(statement);
                }
            }
            return variables;
        }

        /// <summary>
        /// Mirrors the overload without an exporter. The only differences are that the GVL
        /// variables are added first and the exporter is handed to each declaration list.
        /// </summary>
        private List<VarDeclaration> ParseSequenceStatement(ISequenceStatement rootStatement, OnlineVarsExporter exporter, List<VarDeclaration> persistentGVLVars = null)
        {
            var variables = new List<VarDeclaration>();
            // Runs before the empty-root check, but Parse already returns early on an empty root,
            // so in practice this list always has a parsed body after it.
            TryAddGVLVars(variables, exporter, persistentGVLVars);
            if (IsSequenceStatementEmpty(rootStatement))
            {
                return variables;
            }
            foreach (var statement in rootStatement.Statements)
            {
                var pouDeclSmt = statement as IPOUDeclarationStatement;
                if (pouDeclSmt != null && pouDeclSmt.DeclarationLists != null)
                {
                    CheckStatementError(pouDeclSmt);
                    pouDeclSmt.DeclarationLists.ForEach(smts =>
                    {
                        variables.AddRange(ParseVariableDeclarationStatementList(smts, exporter));
                    });
                }
                var varListSmt = statement as IVariableDeclarationListStatement;
                if (varListSmt != null)
                {
                    var varList = ParseVariableDeclarationStatementList(varListSmt, exporter);
                    variables.AddRange(varList);
                }
                if (statement is IVariableDeclarationStatement)
                {
                    CheckStatementError(statement);
                }
            }
            return variables;
        }

        /// <summary>
        /// Returns false only when there is no exporter or the device is offline. The caller then
        /// keeps the declared record. When online, true is returned even if no name had a value, so
        /// such a declaration is left out of the result.
        /// </summary>
        private bool TryAddOnlineVars(IList<VarDeclaration> variables, VarDeclaration currentVar,OnlineVarsExporter exporter)
        {
            if (exporter == null || !Utilities.IsDeviceOnline())
            {
                return false;
            }
            // Undoes the comma join made in ParseVariableDeclarationStatement. Example: "a,b"
            // gives two copies, one named "a" and one named "b".
            var names = currentVar.Name.Split(new[] { ',' });
            foreach (var name in names)
            {
                var tempVarDef = Utilities.CopyVarDeclaration(currentVar);
                tempVarDef.Name = name;
                
                // Complex variable
                List<VarDeclaration> subVarDefList;
                // A structured variable is represented by its member records from the exporter.
                // Those objects are changed in place and added directly, so the exporter's
                // dictionary sees the new Scope and Name.
                if (exporter.ComplexVars.TryGetValue(tempVarDef.Name, out subVarDefList))
                {
                    foreach (var subVar in subVarDefList)
                    {
                        subVar.Scope = currentVar.Scope;
                        // Keeps everything after the first Name.Length characters of the member
                        // name and puts the declared spelling in front. Example: declared "Motor"
                        // and member "MOTOR.speed" give "Motor.speed". This needs each member name
                        // to be at least as long as the parent name.
                        subVar.Name = tempVarDef.Name + subVar.Name.Substring(tempVarDef.Name.Length);
                        string value;
                        if (exporter.OnlineVars.TryGetValue(subVar.Name, out value))
                        {
                            subVar.Value = value;
                            variables.Add(subVar);
                        }
                    }
                }
                // Basic variable
                else
                {
                    // A plain variable is kept only if the exporter has a value under exactly this
                    // name.
                    string val;
                    if (exporter.OnlineVars.TryGetValue(tempVarDef.Name, out val))
                    {
                        tempVarDef.Value = val;
                        variables.Add(tempVarDef);
                    }
                }
            }
            // Reached even when nothing was added, which tells the caller not to add the unfilled
            // declaration.
            return true;
        }

        /// <summary>
        /// Each given variable is forced to Global scope and to Retain plus Persistent flags before
        /// its online value is looked up. Variables without an online value are changed but left
        /// out of the result.
        /// </summary>
        private void TryAddGVLVars(ICollection<VarDeclaration> variables, OnlineVarsExporter exporter, List<VarDeclaration> persistentGVLVars = null)
        {
            if (persistentGVLVars != null)
            {
                // GetVarDeclarationScope tests the global bit 0x2000 before any other bit except
                // input, so this always yields Global.
                var varscope = GetVarDeclarationScope((VarFlag)0x2000L);
                foreach (var p in persistentGVLVars)
                {
                    p.Scope = varscope;
                    p.Flags = VarDeclarationFlags.Retain | VarDeclarationFlags.Persistent;
                    string val;
                    // exporter is dereferenced here without a check, so a non-null
                    // persistentGVLVars needs a non-null exporter.
                    if (exporter.OnlineVars.TryGetValue(p.Name, out val))
                    {
                        p.Value = val;
                        variables.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Scope and flags come from the list statement and are shared by every variable declared
        /// in it.
        /// </summary>
        private List<VarDeclaration> ParseVariableDeclarationStatementList(IVariableDeclarationListStatement listStatement, OnlineVarsExporter exporter)
        {
            var varList = new List<VarDeclaration>();
            if (listStatement == null)
            {
                return varList;
            }
            // Adds the list's own messages before its children are visited, so a child carrying
            // the same message objects adds nothing new.
            CheckStatementError(listStatement);
            var scope = GetVarDeclarationScope(listStatement.Flags);
            var flags = GetVarDeclarationFlags(listStatement.Flags);
            var varListSmt = GetSequenceStatement(listStatement);
            if (IsSequenceStatementEmpty(varListSmt))
            {
                return varList;
            }
            VarDeclaration currentVar = new VarDeclaration();
            for (int i = 0; i < varListSmt.Statements.Length; i++)
            {
                // i is passed by ref because a trailing comment, or a skipped error statement,
                // moves the index one step forward.
                GetCurrentVar(varListSmt.Statements, exporter, varList, scope, flags, ref currentVar, ref i);
            }
            return varList;
        }

        private void GetCurrentVar(IStatement[] statements, OnlineVarsExporter exporter, List<VarDeclaration> variables, VarDeclarationScope scope, VarDeclarationFlags flags, ref VarDeclaration currentVar, ref int i)
        {
            // check if at the end
            if (statements == null || statements.Length < i)
            {
                return;
            }
            //Some info lost in the device when using persistent variables, the compile will be error but has values
            var statement = statements[i];
            if (IgnorePersistentErr(statements, statement, ref currentVar, ref i))
            {
                return;
            }
            // Null after a stored declaration or a skipped error, so the next leading comment
            // starts a new record.
            if (currentVar == null)
            {
                currentVar = new VarDeclaration();
            }
            GetCommentAndPragma(statement, currentVar);
            var varDecStatement = statement as IVariableDeclarationStatement;
            if (varDecStatement == null || !ParseVariableDeclarationStatement(ref currentVar, varDecStatement, scope, flags))
            {
                return;
            }
            string text;
            // Only a comment at the same position as the declaration is treated as trailing.
            // Example: "a : INT; // speed" adds "speed" to a, not to the next variable.
            if (CheckNextComment(statements, ref i, out text))
            {
                currentVar.AddComment(text);
            }
            // Without an exporter, or with the device offline, the declared record itself is
            // stored.
            if (!TryAddOnlineVars(variables, currentVar, exporter))
            {
                variables.Add(currentVar);
            }
            // Clearing here means any comment that follows belongs to the next declaration.
            currentVar = null;
        }

        /// <summary>
        /// Does nothing when there is no pending record, so comments cannot be attached to a record
        /// that was already stored.
        /// </summary>
        private void GetCommentAndPragma(IStatement statement, VarDeclaration currentVar)
        {
            if (currentVar == null)
            {
                return;
            }
            var commentSmt = statement as ICommentStatement;
            if (commentSmt != null)
            {
                currentVar.AddComment(commentSmt.Text);
                return;
            }
            var pragmaSmt = statement as IPragmaStatement;
            if (pragmaSmt != null)
            {
                currentVar.AddPragma(pragmaSmt.Text);
            }
        }
        /// <summary>
        /// CheckStatementError returns false only when this statement brings messages that were not
        /// collected before. Those messages stay in CompiledMessage, so HasError still reports
        /// them.
        /// </summary>
        private bool IgnorePersistentErr(IStatement[] statements, IStatement statement, ref VarDeclaration currentVar, ref int i)
        {
            if (!CheckStatementError(statement) && Utilities.IsPersistentVars())
            {
                string nullText;
                CheckNextComment(statements, ref i, out nullText);
                currentVar = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// text is "" whenever the result is false. i moves forward only on a match, so the
        /// caller's loop does not visit the comment a second time.
        /// </summary>
        private bool CheckNextComment(IStatement[] statements, ref int i, out string text)
        {
            text = "";

            if (statements.Length <= i + 1)
            {
                return false;
            }
            var commentSmt = statements[i + 1] as ICommentStatement;
            // Relies on the parser giving a declaration and its same-line comment an equal
            // Position value.
            if (commentSmt != null && statements[i].Position.Position == commentSmt.Position.Position)
            {
                // Steps i past the comment so the comment is consumed here.
                i = i + 1;
                text = commentSmt.Text;

                return true;
            }

            return false;
        }
        /// <summary>
        /// A statement without names leaves the record unfilled, and the caller then returns
        /// without storing it.
        /// </summary>
        private bool ParseVariableDeclarationStatement(ref VarDeclaration variable, IVariableDeclarationStatement statement, VarDeclarationScope scope, VarDeclarationFlags flags)
        {
            if (statement == null || statement.VariableNames.Length == 0)
            {
                return false;
            }

            // Example: names a and b give Name "a,b", one record for the whole declaration until
            // TryAddOnlineVars splits it.
            variable.Name = string.Join(VAR_SEPARATOR, statement.VariableNames.Select(i => i.ToString()));
            variable.Scope = scope;
            variable.Type = statement.DeclaredType?.ToString();
            variable.InitValue = statement.InitializationExpression?.ToString();
            variable.SetAddress(statement.AddressLocation?.ToString());
            variable.Flags = flags;
            return true;
        }

        /// <summary>
        /// Bits are tested in a fixed order and the first set bit decides. Example: a value holding
        /// both 0x1 and 0x2000 gives Input. A value with none of these bits, 0 included, gives
        /// Local.
        /// </summary>
        private VarDeclarationScope GetVarDeclarationScope(VarFlag flag)
        {
            const long VAR_INPUT = 0x0000000000000001L;
            const long VAR_GLOBAL = 0x0000000000002000L;
            const long VAR_OUTPUT = 0x0000000000000002L;
            const long VAR_IN_OUT = 0x0000000000000004L;
            const long VAR_STATIC = 0x0000000000000008L;
            const long VAR_EXTERNAL = 0x0000000000200000L;
            const long VAR_CONFIG = 0x0000000008000000L;

            // The input bit is tested first, so it takes precedence over every other scope bit.
            if ((((long)(flag)) & VAR_INPUT) == VAR_INPUT)
            {
                return VarDeclarationScope.Input;
            }
            else if ((((long)(flag)) & VAR_GLOBAL) == VAR_GLOBAL)
            {
                return VarDeclarationScope.Global;
            }
            else if ((((long)(flag)) & VAR_OUTPUT) == VAR_OUTPUT)
            {
                return VarDeclarationScope.Output;
            }
            else if ((((long)(flag)) & VAR_IN_OUT) == VAR_IN_OUT)
            {
                return VarDeclarationScope.InOut;
            }
            else if ((((long)(flag)) & VAR_STATIC) == VAR_STATIC)
            {
                return VarDeclarationScope.Static;
            }
            else if ((((long)(flag)) & VAR_EXTERNAL) == VAR_EXTERNAL)
            {
                return VarDeclarationScope.External;
            }
            else if ((((long)(flag)) & VAR_CONFIG) == VAR_CONFIG)
            {
                return VarDeclarationScope.Config;
            }
            else
            {
                // Every section kind not listed above, including temporaries, ends up as Local
                // here.
                return VarDeclarationScope.Local;
            }
        }

        /// <summary>
        /// Each qualifier is tested on its own, and scope bits are ignored. Example: 0x400 | 0x800
        /// gives Retain | Persistent, and 0x40 alone gives Constant.
        /// </summary>
        private VarDeclarationFlags GetVarDeclarationFlags(VarFlag flag)
        {
            const long VAR_CONSTANT = 0x00000000000000040L;
            const long VAR_RETAIN = 0x00000000000000400L;
            const long VAR_PERSISTENT = 0x0000000000000800L;

            VarDeclarationFlags varDeclFlag = VarDeclarationFlags.None;

            // The flags are added together, so a declaration can carry several of them at once.
            if ((((long)(flag)) & VAR_CONSTANT) == VAR_CONSTANT)
            {
                varDeclFlag |= VarDeclarationFlags.Constant;
            }
            if ((((long)(flag)) & VAR_RETAIN) == VAR_RETAIN)
            {
                varDeclFlag |= VarDeclarationFlags.Retain;
            }
            if ((((long)(flag)) & VAR_PERSISTENT) == VAR_PERSISTENT)
            {
                varDeclFlag |= VarDeclarationFlags.Persistent;
            }

            return varDeclFlag;
        }

        /// <summary>
        /// Treats a null sequence, a null statement array and an empty array alike, so callers need
        /// only one check.
        /// </summary>
        private bool IsSequenceStatementEmpty(ISequenceStatement sequenceStatement)
        {
            return sequenceStatement == null || sequenceStatement.Statements == null || sequenceStatement.Statements.Length == 0;
        }

        /// <summary>
        /// Builds a fresh scanner and parser on every call. Each Parse therefore reads the current
        /// snippet.
        /// </summary>
        private IParser5 CreateParser()
        {
            var snippet = _varDeclObj.GetDeclarationSnippet();
            var scanner = _languageModelManager.CreateScanner(snippet, true, false, true, false);
            var parserEx = _languageModelManager.CreateParser(scanner);
            // Null when the manager's parser does not implement IParser5, which Parse reports as
            // invalid.
            return parserEx as IParser5;
        }

        /// <summary>
        /// Reads the declaration body through reflection on the runtime type. The result is null if
        /// that type has no such property or the value is not a sequence.
        /// </summary>
        private ISequenceStatement GetSequenceStatement(IVariableDeclarationListStatement varListStatement)
        {
            if (varListStatement == null)
            {
                return null;
            }
            // A missing property makes the list look empty rather than causing an error.
            var varDeclarationProp = varListStatement.GetType().GetProperty("VariableDeclaration");
            if (varDeclarationProp != null)
            {
                return varDeclarationProp.GetValue(varListStatement) as ISequenceStatement;
            }
            return null;
        }

        /// <summary>
        /// Returns true when the statement adds no new messages. It also returns true for a null
        /// statement or a type without the property, and false as soon as one unseen message is
        /// stored.
        /// </summary>
        private bool CheckStatementError(IStatement statement)
        {
            bool rtn = true;
            if (statement == null)
            {
                return rtn;
            }

            // Read through reflection, so statement types without this property are treated as
            // having no messages.
            var msgProp = statement.GetType().GetProperty("MessagesToSave");
            if (msgProp == null)
            {
                return rtn;
            }

            // Messages already collected from another statement are skipped and do not make the
            // result false.
            var msgToSave = msgProp.GetValue(statement) as IMessage[];
            if (msgToSave != null && msgToSave.Length > 0)
            {
                foreach (var message in msgToSave)
                {
                    // message array from "MessagesToSave", will contain duplicated objects for each of statements
                    if (!CompiledMessage.Any(i => i == message))
                    {
                        CompiledMessage.Add(message);
                        rtn = false;
                    }
                }
            }
            return rtn;
        }
        #endregion

        #region IVarDeclarationStrategy implementation

        /// <summary>
        /// Needs a text-backed declaration object and a VarDeclaration instance. The old
        /// declaration text is removed first and the new text is inserted afterwards, so
        /// FindInsertPosition rescans the edited document and its offsets stay valid.
        /// </summary>
        public bool ReplaceDeclaration(string[] varNames, IDiaVarDeclaration varObj)
        {
            VarDeclaration newVarDeclaration;
            // Any other object or declaration type leaves the document unchanged and returns
            // false.
            if (!(_varDeclObj is ITextVarDeclObject) || !((newVarDeclaration = varObj as VarDeclaration) != null))
            {
                return false;
            }
            var textDocument = (_varDeclObj as ITextVarDeclObject).TextDocument;

            int startPos;
            int length;
            bool toInsertNewLine;
            // Nothing is removed unless every name was found exactly once, in a single
            // declaration.
            if (!FindDeclaration(varNames, out startPos, out length, out toInsertNewLine))
            {
                return false;
            }
            // Removes from the start of the first name up to the end of its statement.
            textDocument.Remove(startPos, length);

            // Restores the line break when other text followed the removed statement on the same
            // line.
            if (toInsertNewLine)
            {
                textDocument.Insert(startPos, NEW_LINE);
            }

            // The old start offset is the proposed position, so the new text stays in place if
            // that spot lies inside a matching section.
            int insertPos = FindInsertPosition(varObj, startPos);
            if (insertPos >= 0)
            {
                textDocument.Insert(insertPos, newVarDeclaration.ToString(false));
            }
            else
            {
                // Used when no section matches the declaration's scope and flags. The new text is
                // then appended at the end of the document, using the true overload of ToString.
                textDocument.Insert(textDocument.Length, newVarDeclaration.ToString(true));
            }
            return true;
        }
        #endregion
        
        #region Private methods

        /// <summary>
        /// Compares names ignoring case. A match followed by an end of line, a colon or an AT ends
        /// the name list and sets isEnd, while a following comma means more names come. Any other
        /// following token is not a match.
        /// </summary>
        private bool IsVarNameMatched(IScanner scanner, IToken token, IToken nextToken, string varName, ref bool isEnd)
        {
            if (!string.Equals(scanner.GetIdentifier(token), varName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // A name at the end of a line counts as the last name in the list.
            if (nextToken.Type == TokenType.EndOfLine)
            {
                isEnd = true;
                return true;
            }
            // Other operators after the name, such as a dot, mean this identifier is not the
            // declared name.
            if (nextToken.Type == TokenType.Operator)
            {
                Operator op = scanner.GetOperator(nextToken);
                if (op != Operator.Colon && op != Operator.At && op != Operator.Comma)
                {
                    return false;
                }
                // A comma leaves isEnd unchanged, so the search goes on to the next names of the
                // same declaration.
                isEnd = (op == Operator.Colon || op == Operator.At);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the index of each token that matches one of varNames, and stops after the name
        /// that ends a list. Example: for names {a, b}, the text "a, b : INT;" yields the two
        /// indices of a and b. isEnd changes only on a match.
        /// </summary>
        private List<int> GetTokenIndexList(IScanner scanner, List<IToken> tokenList, string[] varNames)
        {
            bool isEnd = false;
            var tokenIndexList = new List<int>();
            for (int i = 0; i < tokenList.Count - 1; i++)
            {
                IToken token = tokenList[i];
                if (token.Type == TokenType.Identifier)
                {
                    for (int j = 0; j < varNames.Length; j++)
                    {
                        if (IsVarNameMatched(scanner, token, tokenList[i + 1], varNames[j], ref isEnd))
                        {
                            tokenIndexList.Add(i);
                            break;
                        }
                    }
                    // Stops at the end of the first matched name list, so a later declaration with
                    // the same names is not collected.
                    if (isEnd)
                    {
                        break;
                    }
                }
            }
            return tokenIndexList;
        }

        /// <summary>
        /// Works on a token list of the whole current document. It walks back from the first
        /// matched name to the closest operator, and forward to the first statement end, giving the
        /// span to remove.
        /// </summary>
        private bool FindDeclaration(string[] varNames, out int varStartPos, out int length, out bool toInsertNewLine)
        {
            varStartPos = -1;
            length = 0;
            toInsertNewLine = false;
            var textDocument = (_varDeclObj as ITextVarDeclObject).TextDocument;

            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(textDocument.Text, false, true, false, false);
            var tokenList = new List<IToken>();
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EndOfStream)
            {
                tokenList.Add(token);
            }
            List<int> tokenIndexList;
            // In persistent-variables mode, names joined by a dot are skipped, so only unqualified
            // identifiers can match.
            if (Utilities.IsPersistentVars())
            {
                tokenIndexList = GetTokenIndexListEX(scanner, tokenList, varNames);
            }
            else
            {
                tokenIndexList = GetTokenIndexList(scanner, tokenList, varNames);
            }
            // The index count must equal the name count. A partial match, or a list with extra
            // names, is refused.
            if (tokenIndexList.Count == 0 || tokenIndexList.Count != varNames.Length)
            {
                return false;
            }
            // The closest operator before the name, such as a statement end or a section keyword,
            // marks the boundary. The span starts at the token after it.
            for (int i = tokenIndexList[0]; i >= 0; i--)
            {
                if (tokenList[i].Type == TokenType.Operator)
                {
                    if (i + 1 >= tokenList.Count)
                    {
                        break;
                    }
                    varStartPos = tokenList[i + 1].SourceOffset;
                    break;
                }
            }
            if (varStartPos < 0)
            {
                return false;
            }
            int varEndPos = -1;
            // The search starts at the first name, so the first statement end after it closes the
            // declaration.
            for (int i = tokenIndexList[0]; i < tokenList.Count - 1; i++)
            {
                if (tokenList[i].Type == TokenType.Operator && scanner.GetOperator(tokenList[i]) == Operator.EndExpression)
                {
                    // When a line break follows, the span stops before it and the line break stays
                    // in the document.
                    if (tokenList[i + 1].Type == TokenType.EndOfLine)
                    {
                        varEndPos = tokenList[i + 1].SourceOffset;
                    }
                    else
                    {
                        // Text follows on the same line, so the span ends right after the
                        // statement end and the caller puts a line break back.
                        varEndPos = tokenList[i].SourceOffset + tokenList[i].Length;
                        toInsertNewLine = true;
                    }
                    break;
                }
            }
            if (varEndPos < 0)
            {
                return false;
            }
            // Example: a start at offset 10 and an end at offset 22 give a length of 12 characters
            // to remove.
            length = varEndPos - varStartPos;
            return true;
        }

        /// <summary>
        /// Like GetTokenIndexList, but it ignores any identifier that has a dot on either side. A
        /// dot token sets isPass, so the token after it is skipped on the next pass.
        /// </summary>
        private List<int> GetTokenIndexListEX(IScanner scanner, List<IToken> tokenList, string[] varNames)
        {
            bool isEnd = false;
            var tokenIndexList = new List<int>();
            bool isPass = false;
            for (int i = 0; i < tokenList.Count - 1; i++)
            {
                // Skips the token right after a dot, which is the member part of a qualified name.
                if (isPass)
                {
                    isPass = false;
                    continue;
                }
                IToken token = tokenList[i];
                IToken curToke = tokenList[i + 1];
                // Skips the current token if it is a dot, or if the next token is a dot because it
                // is then the prefix of a qualified name.
                isPass = CheckPeriod(token, scanner);
                if (isPass || CheckPeriod(curToke, scanner))
                {
                    continue;
                }
                if (token.Type == TokenType.Identifier)
                {
                    for (int j = 0; j < varNames.Length; j++)
                    {
                        if (IsVarNameMatched(scanner, token, curToke, varNames[j], ref isEnd))
                        {
                            tokenIndexList.Add(i);
                            break;
                        }
                    }
                    if (isEnd)
                    {
                        break;
                    }
                }
            }
            return tokenIndexList;
        }

        /// <summary>
        /// True only for an operator token that is a dot.
        /// </summary>
        private bool CheckPeriod(IToken token, IScanner scanner)
        {
            return token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.Dot;
        }

        /// <summary>
        /// Matches a section-opening keyword against the declaration's scope. Any other operator,
        /// and any scope without a case here such as Local, never matches, so such a declaration
        /// has no section to go into.
        /// </summary>
        private bool IsScopeMatched(IVarDeclaration declaration, IScanner scanner, IToken token)
        {
            if (token.Type != TokenType.Operator)
            {
                return false;
            }
            Operator op = scanner.GetOperator(token);
            // Each case accepts only its own scope, so a token for one kind of section never
            // matches a declaration of another scope.
            switch (op)
            {
                case Operator.VarInputBegin:
                    return declaration.Scope == VarDeclarationScope.Input;
                case Operator.VarTempBegin:
                    return declaration.Scope == VarDeclarationScope.Temp;
                case Operator.VarGlobalBegin:
                    return declaration.Scope == VarDeclarationScope.Global;
                case Operator.VarOutputBegin:
                    return declaration.Scope == VarDeclarationScope.Output;
                case Operator.VarStaticBegin:
                    return declaration.Scope == VarDeclarationScope.Static;
                case Operator.VarInputOutputBegin:
                    return declaration.Scope == VarDeclarationScope.InOut;
                case Operator.VarExternalBegin:
                    return declaration.Scope == VarDeclarationScope.External;
                case Operator.VarConfigBegin:
                    return declaration.Scope == VarDeclarationScope.Config;
            }
            // Identifiers and non-operator tokens also end up here and never match.
            return false;
        }

        /// <summary>
        /// Reads the qualifier keywords that follow a section opener and returns Constant as 1,
        /// Retain as 2 and Persistent as 4. It consumes tokens from the shared scanner, including
        /// the first token that is not a qualifier.
        /// </summary>
        private int GetDeclFlags(IScanner scanner)
        {
            int iFlags = 0;

            IToken curToken;
            // Stops at the first token that is not an operator, so a section without qualifiers
            // yields 0.
            while (scanner.GetNext(out curToken) == TokenType.Operator)
            {
                Operator curOp = scanner.GetOperator(curToken);

                if (curOp == Operator.VarConstantBegin)
                {
                    iFlags |= 1;
                }
                else if (curOp == Operator.VarPersistentBegin)
                {
                    iFlags |= 4;
                }
                else if (curOp == Operator.VarRetainBegin)
                {
                    iFlags |= 2;
                }
                else
                {
                    break;
                }
            }
            return iFlags;
        }

        /// <summary>
        /// Finds the first section whose opener matches the declaration's scope and whose
        /// qualifiers match its flags. It returns the proposed offset if that offset lies inside
        /// the section, and otherwise the end of the section's last line. If no section matches, or
        /// the matching section has no end, it returns -1.
        /// </summary>
        private int FindInsertPosition(IVarDeclaration declaration, int nProposedInsertOffset)
        {
            var textDocument = (_varDeclObj as ITextVarDeclObject).TextDocument;

            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(textDocument.Text, false, true, false, false);
            IToken token;
            IToken tokenPrev;

            // Scans the sections in document order and keeps the first one that matches both scope
            // and flags. Reaching the end of the stream means no section fits.
            while (true)
            {
                if (scanner.GetNext(out token) == TokenType.EndOfStream)
                    return -1;

                if (IsScopeMatched(declaration, scanner, token))
                {
                    tokenPrev = token;

                    // The integer comparison needs VarDeclarationFlags to use the bit values 1, 2
                    // and 4 that GetDeclFlags returns. Example: a Retain declaration matches only
                    // a section whose qualifiers give 2.
                    if ((int)declaration.Flags == GetDeclFlags(scanner))
                    {
                        break;
                    }
                }
            }

            // Moves the scanner back to the section opener, because GetDeclFlags has already read
            // past it.
            scanner.SetPosition(tokenPrev);

            // The offset of the section opener is the lower limit that the proposed position must
            // exceed.
            int iProposedInsertOffset = scanner.SourceOffset;
            int iScopeEnd = -1;

            while (scanner.GetNext(out token) != TokenType.EndOfStream)
            {
                if (token.Type == TokenType.Operator)
                {
                    var curOp = scanner.GetOperator(token);
                    if (curOp == Operator.VarEnd)
                    {
                        // When a line break comes right before the section end, the insert point
                        // is that line break's offset, so the new text goes at the end of the last
                        // declaration line.
                        iScopeEnd = tokenPrev.Type == TokenType.EndOfLine ? tokenPrev.SourceOffset : token.SourceOffset;
                        break;
                    }
                }
                tokenPrev = token;
            }

            // Example: an opener at 5, a section end at 80 and a proposed offset of 40 return 40.
            // A proposed offset of 100 returns 80.
            if (nProposedInsertOffset > iProposedInsertOffset && nProposedInsertOffset <= iScopeEnd)
            {
                return nProposedInsertOffset;
            }

            // Stays -1 when no section end follows the opener, and the caller then appends the
            // text at the end of the document.
            return iScopeEnd;
        }
        #endregion
    }
}
