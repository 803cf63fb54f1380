/*
 * Builds Structured Text POUs from text and places them in the primary project.
 * CreateSTCodePOUObject assembles a POU with an ST implementation from a declaration string and a
 * body string. AddObjectToProject inserts any object and opens its editor. For a parameter view
 * model it generates two functions: one turns a raw DWORD into the parameter's plaintext, the
 * other scales the value and appends the unit. The overloads without a name first propose one and
 * let the user confirm it in a text input box.
 */
using ALDARIO.Combivis.Utilities;
using System;
using System.Text;
using System.Windows.Forms;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace ALDARIO.Combivis.AddOns.Studio
{
    [TypeGuid("{DA2B913D-264F-4ACB-97C8-2F1DAD3F570D}")]
    internal class KEBIECCodeGenerator : IKEBIECCodeGenerator
    {
        #region IKEBIECCodeGenerator Members


        public IPOUObject CreateSTCodePOUObject(string varDeclPart, string implementationPart)
        {
            var result = ComponentManager.Singleton.CreateInstance<IPOUObject>(ALDARIOCommonConstants.GUID_POUOBJECT);
            var implObject =
                ComponentManager.Singleton.CreateInstance<IImplementationObject>(
                    ALDARIOCommonConstants.GUID_STIMPLEMENTATIONOBJECT);
            // Attaches the ST implementation first so the casts below can write the declaration
            // and body text; a POU whose interface is not a text declaration object makes the cast
            // throw InvalidCastException.
            result.Implementation = implObject;

            ((ITextVarDeclObject) result.Interface).TextDocument.Text = varDeclPart;
            ((ISTImplementationObject) result.Implementation).TextDocument.Text = implementationPart;

            return result;
        }

        public IPOUObject AddPlaintextFunctionToProject(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para)
        {
            // Uses IDText unless it is blank, otherwise FullName; the replacements then run in
            // turn, so 'Ramp [1][2]' becomes Ramp[1][2], then Ramp_1__2_, then Ramp_1_2_.
            string proposalBaseName = para.IDText.Trim().Length > 0 ? para.IDText : para.FullName;
            //Replace illegal chars
            proposalBaseName = proposalBaseName.Replace(" ", string.Empty).Replace("[", "_").Replace("]", "_")
                .Replace("__", "_");
            var funcName = "GetPlainText_" + proposalBaseName;

            // Cancelling the dialog creates nothing and returns null; the user may edit the
            // proposed name before confirming.
            if (TextInputBox.GetString(string.Empty, KEBIECCodeGeneratorResources.rsEnterName, ref funcName) ==
                DialogResult.OK)
            {
                return AddPlaintextFunctionToProject(para, funcName);
            }

            return null;
        }

        public IPOUObject AddPlaintextFunctionToProject(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para, string functionName)
        {
            string varDeclPart;
            string functionPart;
            bool warnStringToLong;
            // Builds both text parts and learns whether the longest possible plaintext exceeds the
            // 255-character STRING limit.
            getSTPlaintextFunctionForParameter(para, functionName, out varDeclPart, out functionPart,
                out warnStringToLong);

            var pouObject = CreateSTCodePOUObject(varDeclPart, functionPart);
            // Added at the project root, since this overload passes Guid.Empty as the parent.
            var metaStub = AddObjectToProject(pouObject, functionName);

            if (warnStringToLong)
            {
                // The warning is attached to the new object's project handle and GUID, pointing
                // the user at the POU whose STRING(255) result cannot hold the longest text.
                ALDARIOUtilities.MessageHandler.LogMessage(KEBIECCodeGeneratorResources.rsWarningPlaintextStringDataType,
                    Severity.Warning, metaStub.ProjectHandle, metaStub.ObjectGuid);
            }

            return pouObject;
        }

        public IPOUObject AddNormFunctionToProject(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para)
        {
            // Same name proposal as for plaintext functions, with the GetNormalizedString_ prefix.
            string proposalBaseName = para.IDText.Trim().Length > 0 ? para.IDText : para.FullName;
            //Replace illegal chars
            proposalBaseName = proposalBaseName.Replace(" ", string.Empty).Replace("[", "_").Replace("]", "_")
                .Replace("__", "_");
            var funcName = "GetNormalizedString_" + proposalBaseName;

            if (TextInputBox.GetString(string.Empty, KEBIECCodeGeneratorResources.rsEnterName, ref funcName) ==
                DialogResult.OK)
            {
                return AddNormFunctionToProject(para, funcName);
            }

            return null;
        }

        /// <summary>
        /// Unlike the plaintext path, no length warning is raised here.
        /// </summary>
        public IPOUObject AddNormFunctionToProject(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para, string functionName)
        {
            string varDeclPart;
            string functionPart;
            getSTNormFunctionForParameter(para, functionName, out varDeclPart, out functionPart);

            var pouObject = CreateSTCodePOUObject(varDeclPart, functionPart);
            var metaStub = AddObjectToProject(pouObject, functionName);
            // AddObjectToProject already opened the editor; the frame brings that view to the
            // front again.
            SystemInstances.Engine.Frame.OpenEditorView(metaStub, Guid.Empty, string.Empty);

            return pouObject;
        }

        public IMetaObjectStub AddObjectToProject(IObject obj, string objectName)
        {
            return AddObjectToProject(obj, objectName, Guid.Empty);
        }

        public IMetaObjectStub AddObjectToProject(IObject obj, string objectName, Guid parentObjectGuid)
        {
            // Adds under parentObjectGuid in the primary project with a fresh random GUID; the
            // stub is looked up with the GUID that AddObject returns.
            var newGUID = SystemInstances.ObjectMgr.AddObject(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                parentObjectGuid, Guid.NewGuid(), obj, objectName, -1);
            var metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(
                SystemInstances.Engine.Projects.PrimaryProject.Handle, newGUID);

            // Every added object is opened in an editor view immediately.
            SystemInstances.Engine.Frame.OpenEditorView(metaStub, Guid.Empty, string.Empty);

            return metaStub;
        }


        #endregion

        private int getLongestPossiblePlainText(ALDARIO.ParameterModel.ViewModel.PlainTexts.IXML_PlainTextViewModel pt, int languageIdx)
        {
            // Starts at -1 so the first definition's '+' is not counted: names of 3 and 5
            // characters in two definitions give -1 + 4 + 6 = 9, the length of abc+defgh. With no
            // definitions, the -1 is clamped to 0 below.
            var maxLen = -1;
            //plus 1 for delimiter '+'
            foreach (var def in pt.PlainTextDefinitions)
            {
                var defMax = 0;
                foreach (var subDef in def.SubDefinitions)
                {
                    // Only the longest subdefinition name per definition counts, since only one
                    // branch of each generated CASE can run.
                    defMax = Math.Max(defMax, getLocalizedName(subDef, languageIdx).Length + 1);
                }

                maxLen += defMax;
            }


            return Math.Max(maxLen, 0);
        }

        private string getLocalizedName(ALDARIO.ParameterModel.ViewModel.PlainTexts.IXML_PlainTextSubDefinitionViewModel elem,
            int languageIdx)
        {
            // Indexes 2 to 8 select Name2 to Name8; 1 and every other value, including 0 and
            // negatives, fall back to Name1.
            switch (languageIdx)
            {
                case 2:
                    return elem.Name2;
                case 3:
                    return elem.Name3;
                case 4:
                    return elem.Name4;
                case 5:
                    return elem.Name5;
                case 6:
                    return elem.Name6;
                case 7:
                    return elem.Name7;
                case 8:
                    return elem.Name8;
                default:
                    return elem.Name1;
            }
        }

        /// <summary>
        /// Produces a declaration with a header comment, a DWORD input and a STRING return sized
        /// for the longest possible text. The shape of the body depends on how many plaintext
        /// definitions exist.
        /// </summary>
        private void getSTPlaintextFunctionForParameter(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para,
            string functionName, out string varDeclPart, out string functionPart, out bool warnMaxStringLength)
        {
            var varDeclPartBuilder = new StringBuilder(string.Empty);
            var functionPartBuilder = new StringBuilder(string.Empty);

            var languageIdx = OptionAccess.BaseOptions.LanguageIndex;
            // The fallback text "Unknown value: " plus the longest DWORD must fit as well.
            var longestPossiblePt = Math.Max(getLongestPossiblePlainText(para.PlainText, languageIdx), "Unknown value: 4294967295".Length);
            // Example: a longest plaintext of 300 characters sets the warning and declares
            // STRING(255); one of 12 characters is raised to 25, the length of the fallback text,
            // giving STRING(25).
            warnMaxStringLength = longestPossiblePt > 255;
            var retValueType = string.Format("STRING({0})", Math.Min(255, longestPossiblePt));


            // The header is wrapped in an ST (* *) block comment, so its text is not compiled.
            varDeclPartBuilder.AppendLine("(*");
            varDeclPartBuilder.AppendLine(string.Format(
                "This function generates the plaintext for parameter \"{0}\" (Device-Type: {1}: '{2}')",
                para.FullName, para.Device.ConfigID, para.Device.TypeName));
            varDeclPartBuilder.AppendLine("(no guarantee for correctness and completeness)");
            varDeclPartBuilder.AppendLine();
            // Embeds this assembly's version in the generated header.
            varDeclPartBuilder.AppendLine(string.Format("[ALDARIO IEC-Code-Generator Version: {0}]",
                this.GetType().Assembly.GetName().Version.ToString()));
            varDeclPartBuilder.AppendLine("*)");

            varDeclPartBuilder.AppendLine(string.Format("FUNCTION {0} : {1}", functionName, retValueType));
            varDeclPartBuilder.AppendLine("VAR_INPUT");
            varDeclPartBuilder.AppendLine("\t// The value for which the plaintext is desired");
            varDeclPartBuilder.AppendLine("\tvalue : DWORD;");
            varDeclPartBuilder.AppendLine("END_VAR");

            if (para.PlainText.PlainTextDefinitions.Count == 1)
            {
                //if there's only one definition we generate a simple
                //case-of based on the subdefinition-values
                functionPartBuilder.AppendLine("CASE value OF");
                var subDefs =
                    new System.Collections.Generic.List<ALDARIO.ParameterModel.ViewModel.PlainTexts.IXML_PlainTextSubDefinitionViewModel>(
                        para.PlainText.PlainTextDefinitions[0].SubDefinitions);
                // Branches are emitted in ascending Value order.
                subDefs.Sort((sd1, sd2) => sd1.Value - sd2.Value);
                foreach (
                    var subDef in
                    subDefs
                    )
                {
                    // Values are printed as eight hex digits; for example, 10 becomes 16#0000000A.
                    functionPartBuilder.AppendLine(string.Format("\t16#{0:X8}: {1} := '{2}';", subDef.Value, functionName,
                        subDef.LocalizedName));
                }

                functionPartBuilder.AppendLine("\tELSE");
                functionPartBuilder.AppendLine(
                    string.Format("\t\t{0} := CONCAT('Unknown value: ', DWORD_TO_STRING(value)); //default string for unknown values", functionName));
                functionPartBuilder.AppendLine("END_CASE");
            }
            else
            {
                // Several definitions are treated as bit fields: each CASE masks value with its
                // definition's BitMask and appends '+name' for the matching subdefinition to the
                // function result.
                varDeclPartBuilder.AppendLine("VAR");
                varDeclPartBuilder.AppendLine("END_VAR");
                foreach (
                    var def in
                    para.PlainText.PlainTextDefinitions)
                {
                    functionPartBuilder.AppendLine(string.Format("CASE (value AND 16#{0:X8}) OF //Bit-Mask for definition '{1}'", def.BitMask, def.LocalizedName));
                    foreach (var subDef in def.SubDefinitions)
                    {
                        functionPartBuilder.AppendLine(string.Format("\t16#{0:X8}:", subDef.Value));
                        functionPartBuilder.AppendLine(string.Format("\t\t{0} := CONCAT({0}, '+{1}');", functionName, subDef.LocalizedName));
                    }

                    functionPartBuilder.AppendLine("END_CASE");
                    functionPartBuilder.AppendLine();
                }

                // Removes the leading '+' left by the first match, so +Run+Fault becomes
                // Run+Fault; if no mask matched, the result is the fallback text with the value.
                functionPartBuilder.AppendLine(
                    string.Format("IF LEN({0}) > 0 THEN //Plaintext found?"
                                  + "\r\n\t{0} := DELETE(STR:= {0}, LEN:= 1, POS:=1 ); //delete first '+'"
                                  + "\r\nELSE"
                                  + "\r\n\t{0} := CONCAT('Unknown value: ', DWORD_TO_STRING(value));"
                                  + "\r\nEND_IF", functionName));
            }

            varDeclPart = varDeclPartBuilder.ToString();
            functionPart = functionPartBuilder.ToString();
        }

        /// <summary>
        /// Produces a function that converts the raw DWORD to REAL, applies the multiplier and
        /// divisor, and returns the result as text with an optional unit.
        /// </summary>
        private void getSTNormFunctionForParameter(ALDARIO.ParameterModel.ViewModel.Parameter.IXML_ParameterBaseViewModel para,
            string functionName, out string varDeclPart, out string functionPart)
        {
            var varDeclPartBuilder = new StringBuilder(string.Empty);
            var functionPartBuilder = new StringBuilder(string.Empty);

            varDeclPartBuilder.AppendLine("(*");
            varDeclPartBuilder.AppendLine(string.Format(
                "This function generates the normalized value (including the unit, if available) of parameter \"{0}\" (Device-Type: {1}: '{2}')",
                para.FullName, para.Device.ConfigID, para.Device.TypeName));
            varDeclPartBuilder.AppendLine("(no guarantee for correctness and completeness)");
            varDeclPartBuilder.AppendLine();
            varDeclPartBuilder.AppendLine(string.Format("[ALDARIO IEC-Code-Generator Version: {0}]",
                this.GetType().Assembly.GetName().Version.ToString()));
            varDeclPartBuilder.AppendLine("*)");

            varDeclPartBuilder.AppendLine("FUNCTION " + functionName + " : string");
            varDeclPartBuilder.AppendLine("VAR_INPUT");
            varDeclPartBuilder.AppendLine("\t// The parameter raw-value that shall be normalized");
            varDeclPartBuilder.AppendLine("\tvalue : DWORD;");
            varDeclPartBuilder.AppendLine("END_VAR");

            varDeclPartBuilder.AppendLine("VAR");
            varDeclPartBuilder.AppendLine("\tnormValue : REAL;");
            varDeclPartBuilder.AppendLine("END_VAR");

            // Example: multiplier 1, divisor 10 and unit Hz give normValue := DWORD_TO_REAL(value)
            // / 10; and F := CONCAT(REAL_TO_STRING(normValue),' Hz'); any factor equal to 1 is
            // left out.
            functionPartBuilder.Append("normValue := DWORD_TO_REAL(value)");
            if (para.Multiplier != 1)
            {
                functionPartBuilder.AppendFormat(" * {0}", para.Multiplier);
            }

            if (para.Divisor != 1)
            {
                functionPartBuilder.AppendFormat(" / {0}", para.Divisor);
            }

            functionPartBuilder.AppendLine(";");

            // A null, empty or whitespace unit leaves out the unit suffix entirely.
            if (!string.IsNullOrWhiteSpace(para.Unit))
            {
                functionPartBuilder.AppendLine(string.Format(
                    "{0} := CONCAT(REAL_TO_STRING(normValue),' {1}');", functionName, para.Unit));
            }
            else
            {
                functionPartBuilder.AppendLine(string.Format("{0} := REAL_TO_STRING(normValue);", functionName));
            }

            varDeclPart = varDeclPartBuilder.ToString();
            functionPart = functionPartBuilder.ToString();
        }
    }
}
