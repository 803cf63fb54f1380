/*
 * Generates structured-text code for one object as a language model: a global variable list
 * holding an initialized MAP array, and a function that loops over that array.
 * GetStructuredLanguageModel drives the flow. It asks the precompile context for existing global
 * variable lists and adds both pieces only when there are mapping initializations and no list of
 * the same name exists. Both names come from the stub's GUID suffix. The function body addresses
 * the array through the list's name, so the two must be generated together from the same suffix.
 */
namespace Protocols.AdjustingMappings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;

    internal class AdjusterProvider : IStructuredLanguageModelProvider
    {
        /// <summary>
        /// These attribute strings are shared by the generated function and list; they are static
        /// because they depend on no instance state.
        /// </summary>
        private static readonly string AttributeCallAfterOnlineChangeSlot
          = CodeBuilder.Attribute("call_after_online_change_slot", 790);

        private static readonly string AttributePou = CodeBuilder.AttributePou(
          CompiledPOUFlags.InitOnOnlineChange);

        private static readonly string AttributeSignature = CodeBuilder.AttributeSignature(
          SignatureFlag.CallAfterInitOnlineChange);

        private static readonly string AttributeGlobalInit
           = CodeBuilder.Attribute("global_init_slot", 500001);

        private static readonly string AttributeCallAfterGlobalInit
          = CodeBuilder.Attribute("call_after_global_init_slot", 100000);

        /// <summary>
        /// Stub GUID in "D" format with hyphens replaced by underscores, so that it can be appended
        /// to identifiers; for example 1a2b3c4d-5e6f-... becomes 1a2b3c4d_5e6f_....
        /// </summary>
        private readonly string suffixName;

        private readonly IMetaObjectStub plcDeviceStub;

        private readonly Guid applicationGuid;

        private readonly IMetaObjectStub stub;

        private readonly IMappingAdjustArgs mappingAdjustArgs;

        /// <summary>
        /// CreateGvl and CreatePou index this with ptGVL and ptMAPFunction, so a dictionary lacking
        /// either entry throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Operator, Guid> languageModelGuids;

        public AdjusterProvider(
          IMetaObjectStub plcDeviceStub,
          Guid applicationGuid,
          IMetaObjectStub stub,
          IMappingAdjustArgs mappingAdjustArgs,
          Dictionary<Operator, Guid> languageModelGuids)
        {
            this.plcDeviceStub = plcDeviceStub;
            this.applicationGuid = applicationGuid;
            this.stub = stub;
            this.mappingAdjustArgs = mappingAdjustArgs;
            this.languageModelGuids = languageModelGuids;
            this.suffixName = this.stub.ObjectGuid.ToString("D", CultureInfo.InvariantCulture).Replace('-', '_');
        }

        public string GetLanguageModel()
        {
            // Only the structured form is produced; callers must go through
            // GetStructuredLanguageModel.
            throw new NotSupportedException();
        }

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            // A builder that does not implement ILanguageModelBuilder5 becomes null through the
            // as-cast, and the overload below then returns null.
            return this.GetStructuredLanguageModel(lmbuilder as ILanguageModelBuilder5);
        }

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder5 lmbuilder)
        {
            if (lmbuilder == null)
            {
                return null;
            }

            // The PLC device is the owner of the created model, which is tied to the application
            // and identified by the stub's GUID.
            Guid owner = this.plcDeviceStub.ObjectGuid;
            bool shouldCreateGvl = true;
            ILanguageModel lm = lmbuilder.CreateLanguageModel(this.applicationGuid, owner, this.stub.ObjectGuid, string.Empty);
            var context = this.GetPrecompileContext();
            var compareName = this.GetGvlName();
            // The case-insensitive comparison means an existing list named gvl_map_<suffix> also
            // suppresses generation of GVL_MAP_<suffix>.
            foreach (var signature in context.GVLSignatures)
            {
                if (signature.Name.Equals(compareName, StringComparison.CurrentCultureIgnoreCase))
                {
                    shouldCreateGvl = false;
                    break;
                }
            }

            // When nothing is added, the model is still returned, holding neither list nor
            // function.
            if (this.mappingAdjustArgs.MappingInitializations.Length != 0 && shouldCreateGvl)
            {
                lm.AddGlobalVariableList(this.CreateGvl(lmbuilder));
                lm.AddPou(this.CreatePou(lmbuilder));
            }

            return lm;
        }

        /// <summary>
        /// Uses invariant-culture formatting and ends each line with a bare "\n", so the generated
        /// text does not depend on the host's culture or newline convention.
        /// </summary>
        private static void AppendLine(
          StringBuilder builder,
          string format,
          params object[] args)
        {
            builder.AppendFormat(CultureInfo.InvariantCulture, format, args);
            builder.Append("\n");
        }

        private IPreCompileContext12 GetPrecompileContext()
        {
            // The direct cast throws InvalidCastException when a non-null context does not
            // implement IPreCompileContext12.
            return (IPreCompileContext12)AP.LanguageModelMgr.GetPrecompileContext(this.applicationGuid);
        }

        private ILMPOU CreatePou(ILanguageModelBuilder5 lmbuilder)
        {
            // The function name shares the suffix with the list, giving MAP_<suffix> beside
            // GVL_MAP_<suffix>.
            string pouName = "MAP_" + this.suffixName;
            string interfaceSnippet = CodeBuilder.JoinLines(Prolog());
            string implementationSnippet = this.GetPouImplementationContent();
            ILMPOU pou = lmbuilder.CreatePou(pouName, this.languageModelGuids[Operator.ptMAPFunction]);
            pou.Interface = lmbuilder.ParseInterfaceSnippet(interfaceSnippet, false);
            pou.Body = (ISequenceStatement)lmbuilder.ParseSTSnippet(implementationSnippet, false);
            return pou;

            // Produces the attributes first, adding the global-init call attribute only when
            // CallAfterGlobalInit is set, then the header and a local INT count that the body uses
            // as its loop index.
            IEnumerable<string> Prolog()
            {
                yield return AttributeCallAfterOnlineChangeSlot;
                yield return CodeBuilder.AttributeLinkalways;
                yield return AttributeSignature;
                yield return AttributePou;
                if (this.mappingAdjustArgs.Options.HasFlag(AdjustingOptions.CallAfterGlobalInit))
                {
                    yield return AttributeCallAfterGlobalInit;
                }

                yield return $"FUNCTION {pouName}";
                yield return "VAR";
                yield return "count : INT;";
                yield return "END_VAR";
            }
        }

        private ILMGlobVarlist CreateGvl(ILanguageModelBuilder5 lmbuilder)
        {
            string interfaceSnippet = CodeBuilder.JoinLines(Prolog());
            ILMGlobVarlist globVarlist = lmbuilder.CreateGlobVarlist(this.GetGvlName(), this.languageModelGuids[Operator.ptGVL]);
            globVarlist.Interface = lmbuilder.ParseInterfaceSnippet(interfaceSnippet, false);
            return globVarlist;

            // The global-init slot attribute is emitted only when GlobalInit is set. The
            // init-on-online-change attribute sits inside VAR_GLOBAL, ahead of the array
            // declaration.
            IEnumerable<string> Prolog()
            {
                yield return CodeBuilder.AttributeQualifiedOnly;
                yield return CodeBuilder.AttributeLinkalways;
                yield return AttributeSignature;
                if (this.mappingAdjustArgs.Options.HasFlag(AdjustingOptions.GlobalInit))
                {
                    yield return AttributeGlobalInit;
                }

                yield return "VAR_GLOBAL";
                yield return CodeBuilder.AttributeInitOnOnlChange;
                yield return this.GetGvlVariables();
                yield return "END_VAR";
            }
        }

        private string GetGvlName() => $"GVL_MAP_{this.suffixName}";

        private string GetGvlVariables()
        {
            StringBuilder stringBuilder = new StringBuilder();
            var mappingInitializations = this.mappingAdjustArgs.MappingInitializations;
            // With no initializations the result is an empty string.
            if (mappingInitializations.Length != 0)
            {
                string commaNewlineSeparated = string.Join(",\n", mappingInitializations);
                // The upper bound is Length - 1, so the zero-based array holds one element per
                // initialization; three entries give ARRAY [0..2], followed by the entries
                // separated by a comma and a newline.
                AppendLine(stringBuilder, string.Format("MAP : ARRAY [0..{0}] OF IoDrvNextoModbus.SYMBOLIC_MAPPING_SETTINGS := [", mappingInitializations.Length - 1));
                AppendLine(stringBuilder, commaNewlineSeparated);
                AppendLine(stringBuilder, "];");
            }

            string adjusterCode = stringBuilder.ToString();
            return adjusterCode;
        }

        private string GetPouImplementationContent()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The element expression is indexed by the function's local count, for example
            // GVL_MAP_<suffix>.MAP[count], and is substituted into the caller's statement
            // template.
            string mapping = this.GetGvlName() + ".MAP[count]";
            string[] mappingInitializations = this.mappingAdjustArgs.MappingInitializations;
            if (mappingInitializations.Length != 0)
            {
                // The loop bounds match the array's 0..Length-1 declaration, so the loop visits
                // each element once.
                AppendLine(stringBuilder, "FOR count := 0 TO {0} BY 1 DO", mappingInitializations.Length - 1);
                AppendLine(stringBuilder, this.mappingAdjustArgs.GetMappingArguments(mapping));
                AppendLine(stringBuilder, "END_FOR");
            }

            string adjusterCode = stringBuilder.ToString();
            return adjusterCode;
        }
    }
}
