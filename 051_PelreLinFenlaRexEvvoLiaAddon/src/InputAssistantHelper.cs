/*
 * Lets the user pick a function or function block from a library through the host's input
 * assistant, and produces the documentation header text for a signature.
 * TryGetInstructionFromInputAssistant shows the assistant with two categories that list only
 * entries whose precompile context has a library path. It then resolves the chosen name to the
 * first signature found in the editor's project and object. GetDocumentationHeader writes the kind
 * line (through GetPOUTypeString) plus either an alias type or EXTENDS/IMPLEMENTS clauses, and
 * GetTypeString formats alias types depending on the compiler version. The scanner used for
 * operator names is created once and cached in a static field.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public static class InputAssistantHelper
    {
        private const string ENUM = "ENUM";
        private const string ALIAS = "ALIAS";
        private const string UNION = "UNION";
        private const string STRUCTURE = "STRUCTURE";
        /// <summary>
        /// These four values form the minimum compiler version that GetTypeString checks before
        /// leaving out the "REFERENCE TO " prefix.
        /// </summary>
        private const ushort Generation = 3;
        private const ushort Version = 5;
        private const ushort ServicePack = 6;
        private const ushort Patch = 0;
        private static IScanner s_scanner;

        public static ISignature3 TryGetInstructionFromInputAssistant(IEditor currentEditor, IWin32Window owner)
        {
            // Returns null, without showing anything, when there is no editor or no owner window.
            if (currentEditor == null || owner == null)
            {
                return null;
            }
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            IInputAssistantCategory[] inputAssistantCategories = GetInputAssistantCategories();
            string text = service.Invoke(inputAssistantCategories, null, null, null, null, null, currentEditor.ProjectHandle, currentEditor.ObjectGuid, owner);
            ILanguageModelManager21 languageModelMgr;
            // A null text means the assistant produced no selection; a missing language model
            // manager also gives null.
            if (text == null || (languageModelMgr = APEnvironment.LanguageModelMgr) == null)
                return null;
            ISignature[] array = languageModelMgr.FindSignaturesByName(currentEditor.ProjectHandle, Guid.Empty, currentEditor.ObjectGuid, text);
            if (array.Length == 0)
            {
                return null;
            }
            // Only the first match is used, and it gives null if it does not implement
            // ISignature3.
            return array[0] as ISignature3;
        }

        /// <summary>
        /// Builds two categories, one for function blocks and one for functions, each excluding
        /// instances and hiding basic data types. Both use the same library-only filter callback.
        /// </summary>
        private static IInputAssistantCategory[] GetInputAssistantCategories()
        {
            LList<IInputAssistantCategory> ilist = new LList<IInputAssistantCategory>();

            IStructuredTypesInputAssistantCategory structuredTypesInputAssistantCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
            structuredTypesInputAssistantCategory.Name = "Function Block";
            structuredTypesInputAssistantCategory.SetFlag(CategoryFlags.INSTANCE, false);
            structuredTypesInputAssistantCategory.SetFlag(CategoryFlags.DOCUSORS, false);
            structuredTypesInputAssistantCategory.POUTypes = new[]
            {
                Operator.FUNCTION_BLOCK,
            };
            structuredTypesInputAssistantCategory.SetFlag(CategoryFlags.HIDE_BASICDATATYPES_FOR_TYPEOF, true);
            structuredTypesInputAssistantCategory.CallbackSignature = new AcceptSignatureEventHandler(ItemShouldShowInInputAssistant);
            ilist.Add(structuredTypesInputAssistantCategory);

            IStructuredTypesInputAssistantCategory structuredTypesInputAssistantCategory2 = APEnvironment.CreateStructuredTypesInputAssistantCategory();
            structuredTypesInputAssistantCategory2.Name = "Function";
            structuredTypesInputAssistantCategory2.SetFlag(CategoryFlags.INSTANCE, false);
            structuredTypesInputAssistantCategory2.SetFlag(CategoryFlags.DOCUSORS, false);
            structuredTypesInputAssistantCategory2.POUTypes = new[]
            {
                Operator.FUNCTION,
            };
            structuredTypesInputAssistantCategory2.SetFlag(CategoryFlags.HIDE_BASICDATATYPES_FOR_TYPEOF, true);
            structuredTypesInputAssistantCategory2.CallbackSignature = new AcceptSignatureEventHandler(ItemShouldShowInInputAssistant);
            ilist.Add(structuredTypesInputAssistantCategory2);
            return ilist.ToArray();
        }

        private static bool ItemShouldShowInInputAssistant(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrnet)
        {
            // Entries without a precompile context or with an empty library path are kept out of
            // the list.
            return pcc != null && !string.IsNullOrEmpty(pcc.LibraryPath);
        }

        public static string GetDocumentationHeader(ISignature2 signature)
        {
            if (signature == null)
            {
                return string.Empty;
            }
            LStringBuilder lstringBuilder = new LStringBuilder();
            string pouTypeString = GetPOUTypeString(signature);

            // Alias signatures get a single "ALIAS Name : Type" line; every other kind gets a name
            // line plus an inheritance line.
            if (signature.GetFlag(SignatureFlag.ALIAS))
            {
                BuildAliasDocumentation(ref lstringBuilder, signature, pouTypeString);
            }
            else
            {
                BuildNonAliasDocumentation(ref lstringBuilder, signature, pouTypeString);
            }
            return lstringBuilder.ToString();
        }

        private static void BuildAliasDocumentation(ref LStringBuilder lstringBuilder, ISignature signature, string poutypeString)
        {
            lstringBuilder.Append(poutypeString + " " + signature.OrgName);
            IVariable[] variables = signature.All;
            // With no variables or more than one, only "<kind> Name" is written, without a line
            // break.
            if (variables == null || variables.Length != 1)
            {
                return;
            }
            IVariable variable = variables[0];
            // A single variable without a type ends the header with a line break and no type part.
            if (variable == null || variable.Type == null)
            {
                lstringBuilder.Append(Environment.NewLine);
                return;
            }
            lstringBuilder.Append(" : " + GetTypeString(variable) + Environment.NewLine);
        }

        /// <summary>
        /// For a name X with base B and interfaces I1 and I2, this writes "&lt;kind&gt; X", a line
        /// break, then "EXTENDS B IMPLEMENTS I1, I2" and a closing line break. Without base or
        /// interfaces, an empty second line remains.
        /// </summary>
        private static void BuildNonAliasDocumentation(ref LStringBuilder lstringBuilder, ISignature2 signature, string poutypeString)
        {
            lstringBuilder.AppendLine(poutypeString + " " + signature.OrgName);
            if (signature.BaseExpression != null)
            {
                lstringBuilder.Append("EXTENDS ");
                lstringBuilder.Append(signature.BaseExpression.ToString());
                lstringBuilder.Append(" ");
            }
            if (signature.InterfaceExpressions != null && signature.InterfaceExpressions.Length != 0)
            {
                lstringBuilder.Append("IMPLEMENTS ");
                bool flag = true;
                foreach (IExpression interfaceExpression in signature.InterfaceExpressions)
                {
                    // The flag skips the separator before the first interface, so commas appear
                    // only between names.
                    if (flag)
                    {
                        flag = false;
                    }
                    else
                    {
                        lstringBuilder.Append(", ");
                    }
                    lstringBuilder.Append(interfaceExpression.ToString());
                }
            }
            lstringBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// Gets the type string of the passed IVariable.
        /// </summary>
        /// <param name="variable">The variable what types string should be created.</param>
        internal static string GetTypeString(IVariable variable)
        {
            if (variable == null || variable.Type == null)
            {
                return string.Empty;
            }
            IVarLenArrayTypeInfo2 iVarLenArrayTypeInfo;
            // Variable-length arrays are checked first, and only when the type-info service
            // supports that check; if it matches, its own type string is returned as is.
            if ((iVarLenArrayTypeInfo = (APEnvironment.LMServiceProvider.CreatorService.TypeInfo as IVarLenArrayTypeInfo2)) != null)
            {
                string typeString;
                if (iVarLenArrayTypeInfo.IsVarLenArray(variable, out typeString))
                {
                    return typeString;
                }
            }
            if (variable.Type.Class == TypeClass.BIT)
            {
                return "BIT";
            }
            if (variable.Type.Class == TypeClass.REF)
            {
                // For reference types, compilers older than generation 3, version 5, service pack
                // 6, patch 0 get the "REFERENCE TO " prefix. At that version or newer, the type's
                // own text is used unchanged.
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(Generation, Version, ServicePack, Patch))
                {
                    return "REFERENCE TO " + variable.Type.ToString();
                }
                return variable.Type.ToString();
            }

            return variable.Type.ToString();
        }

        private static string GetPOUTypeString(ISignature signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // The flags are checked in a fixed order: ENUM, ALIAS, UNION, STRUCT. A signature
            // carrying several of them gets the first one that matches.
            if (signature.GetFlag(SignatureFlag.ENUM))
            {
                return ENUM;
            }
            if (signature.GetFlag(SignatureFlag.ALIAS))
            {
                return ALIAS;
            }
            if (signature.GetFlag(SignatureFlag.UNION))
            {
                return UNION;
            }
            if (signature.GetFlag(SignatureFlag.STRUCT))
            {
                return STRUCTURE;
            }
            // Without the property attribute, the kind is the scanner's operator text for the POU
            // type. With it, the transition attribute gives TRANSITION, and otherwise the result
            // is PROPERTY.
            if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                return Scanner.GetOperatorText(signature.POUType);
            }
            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
            {
                return "TRANSITION";
            }
            return "PROPERTY";
        }

        private static IScanner Scanner
        {
            get
            {
                // The scanner is created from the language model manager on first use and reused
                // on every later call.
                s_scanner = s_scanner ?? APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
                return s_scanner;
            }
        }
    }
}
