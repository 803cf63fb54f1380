/*
 * Adds a context-menu command that turns one selected enum DUT in the navigator into a Structured
 * Text function returning each member's name. ExecuteBatch reads the DUT's declaration text, and
 * generateEnumToStringFunction scans it into tokens. It then checks the TYPE ... : ( ... ) ;
 * END_TYPE frame, collects member identifiers through getEnumMembers and fills the declaration and
 * CASE templates. The code generator adds the resulting POU next to the DUT, and any exception
 * becomes an error message.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using ALDARIO.Combivis.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ALDARIO.Combivis.AddOns.Studio
{
    [TypeGuid("{17DF1DDE-CC31-4912-975F-3D898A1F4F87}")]
    public class EnumToStringCommand : IStandardCommand
    {
        /// <summary>
        /// Line separator used inside the generated ST templates.
        /// </summary>
        private const string IEC_NEWLINE = "\n";

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public string[] BatchCommand => CreateBatchArguments();

        public Guid Category => ALDARIOCommonConstants.GUID_ALDARIOCommandCategory;

        public string Description => KEBIECCodeGeneratorResources.rsEnumToStringCommandDescription;

        public bool Enabled
        {
            get
            {
                // True only when the active view is a navigator with exactly one node selected,
                // and that node's object type is IDUTObject or derives from it; IsVisible
                // additionally requires the context menu.
                if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl &&
                    ((INavigatorControl) SystemInstances.Engine.Frame.ActiveView).SelectedSVNodes.Length == 1 &&
                    typeof(IDUTObject).IsAssignableFrom(((INavigatorControl) SystemInstances.Engine.Frame.ActiveView)
                        .SelectedSVNodes[0].GetMetaObjectStub().ObjectType))
                {
                    return true;
                }

                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            try
            {
                // Relies on the selection that Enabled checks; if the node is not a DUT, enumDut
                // is null and the resulting NullReferenceException lands in the catch below.
                var enumDut = ((INavigatorControl) SystemInstances.Engine.Frame.ActiveView).SelectedSVNodes[0]
                    .GetObjectToRead().Object as IDUTObject;

                generateEnumToStringFunction(enumDut, out var funcPouObject, out var functionName);

                // Places the new function under the same parent object as the enum DUT.
                getKEBIECCodeGenerator().AddObjectToProject(funcPouObject, functionName, enumDut.MetaObject
                    .ParentObjectGuid);
            }
            catch (Exception e)
            {
                // Parse errors and every other failure are reported through the message service
                // instead of propagating.
                SystemInstances.Engine.MessageService.Error(e.Message);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && Enabled;
        }

        public Icon LargeIcon => SmallIcon;

        public string Name => KEBIECCodeGeneratorResources.rsEnumToStringCommandName;

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon => null;

        public string ToolTipText => Description;

        private IKEBIECCodeGenerator getKEBIECCodeGenerator()
        {
            // Obtains the code generator component by its GUID on each call.
            return ComponentManager.Singleton.CreateInstance<IKEBIECCodeGenerator>(
                ALDARIOCommonConstants.GUID_KEBIECCodeGenerator);
        }

        private void generateEnumToStringFunction(IDUTObject enumDUT, out IPOUObject enumToStringFunction,
            out string functionName)
        {
            // Takes the DUT declaration as plain text; the cast throws InvalidCastException if the
            // interface is not a text declaration object.
            var enumText = ((ITextVarDeclObject) enumDUT.Interface).TextDocument.Text.Trim();

            var tokenList = new List<TextToken>();

            var textScanner = SystemInstances.LanguageModelMgr.CreateScanner(enumText, false, false, false, false);

            IToken token = null;

            // Pulls tokens until End_of_Text; the check after GetNext keeps the end marker out of
            // the list, and an Invalid_Syntax token aborts with the scanner's error text.
            while (textScanner.CurrentToken.Type != TokenType.End_of_Text)
            {
                textScanner.GetNext(ref token);

                if (token.Type == TokenType.End_of_Text)
                {
                    break;
                }

                if (token.Type == TokenType.Invalid_Syntax)
                {
                    throw new ArgumentException(
                        string.Format(KEBIECCodeGeneratorResources.rsEnumParseError_reason_,
                            textScanner.GetError(token)));
                }

                tokenList.Add(new TextToken(token.Type, textScanner.GetTokenText(token)));
            }

            // Example: TYPE E : ( A , B ) ; END_TYPE is exactly ten tokens and passes, while a
            // single bare member gives eight and is rejected; the threshold also keeps the fixed
            // indexes checked below inside the list.
            if (tokenList.Count < 10)
            {
                throw new ArgumentException(string.Format(KEBIECCodeGeneratorResources.rsEnumParseError_reason_,
                    KEBIECCodeGeneratorResources.rsEnumParseErroCouldNotFindEnumMembers));
            }


            if (!isValidEnumStart(tokenList, out var enumIdentifier) || !isValidEnumEnd(tokenList))
            {
                throw new ArgumentException(string.Format(KEBIECCodeGeneratorResources.rsEnumParseError_reason_,
                    KEBIECCodeGeneratorResources.rsEnumParseErrorCouldNotFindStartOrEndStatement));
            }

            // Example: enum E_Mode yields E_Mode_ToString, used both as the POU name and as its
            // return variable.
            functionName = enumIdentifier + "_ToString";

            var declPart = getEnumToStringDeclarationPart(functionName, enumIdentifier);
            var implementationPart = getEnumToStringImplementationpart(functionName, enumIdentifier,
                getEnumMembers(tokenList));

            enumToStringFunction = getKEBIECCodeGenerator().CreateSTCodePOUObject(declPart, implementationPart);
        }


        private string getEnumToStringDeclarationPart(string functionName, string enumIdentifier)
        {
            // Declares a FUNCTION returning STRING, with a single input enumValue typed as the
            // enum and an empty VAR block.
            return string.Format(
                "FUNCTION {0} : STRING" + IEC_NEWLINE + "VAR_INPUT" + IEC_NEWLINE + "\tenumValue : {1};" +
                IEC_NEWLINE + "END_VAR" + IEC_NEWLINE + "VAR" + IEC_NEWLINE + "END_VAR" + IEC_NEWLINE, functionName,
                enumIdentifier);
        }

        private string getEnumToStringImplementationpart(string functionName, string enumIdentifier,
            IEnumerable<EnumMemberInfo> enumMembers)
        {
            // {0} receives the concatenated CASE branches and {1} the function name, which the
            // ELSE branch assigns INVALID VALUE: followed by the numeric value.
            var implementationTemplate = "CASE enumValue OF" + IEC_NEWLINE + IEC_NEWLINE + "{0}" + "\tELSE"
                                         + IEC_NEWLINE
                                         + "\t\t{1} := CONCAT('INVALID VALUE: ',INT_TO_STRING(enumValue));" +
                                         IEC_NEWLINE + IEC_NEWLINE + "END_CASE";

            // Example: enum E, member A and function E_ToString give a tab, E.A:, then E_ToString
            // := 'A'; followed by a blank line.
            var caseOptionTemplate = "\t{0}.{1}:" + IEC_NEWLINE + "\t\t{2} := '{1}';" + IEC_NEWLINE +
                                     IEC_NEWLINE;

            var caseOptions = string.Empty;

            foreach (var enumMember in enumMembers)
            {
                caseOptions += string.Format(caseOptionTemplate, enumIdentifier, enumMember.Identifier, functionName);
            }

            return string.Format(implementationTemplate, caseOptions, functionName);
        }

        /// <summary>
        /// Checks that the first four tokens are TYPE, an identifier, ':' and '('; enumName stays
        /// empty unless the second token is an identifier.
        /// </summary>
        private bool isValidEnumStart(List<TextToken> tokens, out string enumName)
        {
            enumName = string.Empty;

            if (tokens[0].Type != TokenType.Reserved ||
                tokens[0].Text != "TYPE")
            {
                return false;
            }

            if (tokens[1].Type != TokenType.Identifier)
            {
                return false;
            }

            enumName = tokens[1].Text;

            if (tokens[2].Type != TokenType.Reserved ||
                tokens[2].Text != ":")
            {
                return false;
            }

            if (tokens[3].Type != TokenType.Reserved ||
                tokens[3].Text != "(")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires the last two tokens to be ';' and END_TYPE, then checks for the closing
        /// parenthesis before them.
        /// </summary>
        private bool isValidEnumEnd(List<TextToken> tokens)
        {
            if (tokens[tokens.Count - 1].Type != TokenType.Reserved ||
                tokens[tokens.Count - 1].Text != "END_TYPE")
            {
                return false;
            }

            if (tokens[tokens.Count - 2].Type != TokenType.Reserved ||
                tokens[tokens.Count - 2].Text != ";")
            {
                return false;
            }

            if (tokens[tokens.Count - 3].Type != TokenType.Reserved ||
                tokens[tokens.Count - 3].Text != ")"
                && tokens[tokens.Count - 4].Text != ")")
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Walks from index 4, just after '(', up to index Count - 4, splitting members at commas.
        /// Trace for TYPE E : ( A , B ) ; END_TYPE: Count is 10, so the limit is 6. A at 4 stops at
        /// the comma at 5, B at 6 ends at the limit, and i becomes 8, ending the loop. Within a
        /// member, the first Identifier token is its name.
        /// </summary>
        private IEnumerable<EnumMemberInfo> getEnumMembers(List<TextToken> tokens)
        {
            var memberValue = 0;
            var i = 4;

            while (i <= tokens.Count - 4)
            {
                var memberTokens = new List<TextToken>();
                while ((tokens[i].Type != TokenType.Reserved || tokens[i].Text != ",") && i <= tokens.Count - 4)
                {
                    memberTokens.Add(tokens[i]);
                    i++;
                }

                i++;

                var memberValueToken =
                    memberTokens.FirstOrDefault(t => t.Type == TokenType.Numeric);

                // An explicit numeric token sets the value; a member without one takes the
                // previous value plus one.
                if (memberValueToken != null)
                {
                    memberValue = memberValueToken.Text.AldarioHexOrIntStringToInt();
                }
                else
                {
                    memberValue++;
                }

                var identifierToken = memberTokens.FirstOrDefault(t => t.Type == TokenType.Identifier);

                // A member with no identifier, such as one between two adjacent commas, aborts the
                // whole generation; because members are yielded lazily, this throws while the CASE
                // text is being built.
                if (identifierToken == null)
                {
                    throw new ArithmeticException(
                        string.Format(KEBIECCodeGeneratorResources.rsEnumParseError_reason_,
                            KEBIECCodeGeneratorResources.rsEnumParseErrorIdentifierExpected));
                }


                var identifier = identifierToken.Text;

                yield return new EnumMemberInfo(identifier, memberValue);
            }
        }


        /// <summary>
        /// Pairs a token's type with the text the scanner reports for it, so the frame checks
        /// compare plain strings.
        /// </summary>
        private class TextToken
        {
            public TextToken(TokenType type, string text)
            {
                Type = type;
                Text = text;
            }

            public TokenType Type { get; set; }

            public string Text { get; set; }

            public override string ToString()
            {
                return Type + " - '" + Text + "'";
            }
        }

        /// <summary>
        /// Name and computed value of one enum member, as produced by getEnumMembers.
        /// </summary>
        private class EnumMemberInfo
        {
            public EnumMemberInfo(string identifier, int value)
            {
                Identifier = identifier;
                Value = value;
            }

            public string Identifier { get; set; }

            public int Value { get; set; }

            public override string ToString()
            {
                return Identifier + " := " + Value;
            }
        }
    }
}
