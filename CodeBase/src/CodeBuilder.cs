// Missing vendor code (namespace CodeBase: helpers that write IEC declaration text), written for this build with only the
// members that its callers (213's mapping adjuster) use; not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase
{
    /// <summary>Attribute pragmas and lines of generated IEC code.</summary>
    public static class CodeBuilder
    {
        /// <summary>{attribute 'linkalways'}: the object is linked even when nothing calls it.</summary>
        public static readonly string AttributeLinkalways = Attribute("linkalways");

        /// <summary>{attribute 'qualified_only'}: the list's variables are named only with the list's name.</summary>
        public static readonly string AttributeQualifiedOnly = Attribute("qualified_only");

        /// <summary>{attribute 'init_on_onlchange'}: the variables are initialised again on an online change.</summary>
        public static readonly string AttributeInitOnOnlChange = Attribute("init_on_onlchange");

        /// <summary>A pragma {attribute 'name'}.</summary>
        public static string Attribute(string name)
        {
            return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}'}}", name);
        }

        /// <summary>A pragma {attribute 'name' := 'value'}.</summary>
        public static string Attribute(string name, object value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}' := '{1}'}}", name, value);
        }

        /// <summary>The pragma that sets flags of the compiled POU.</summary>
        public static string AttributePou(CompiledPOUFlags flags)
        {
            return Attribute("pou_flags", (int)flags);
        }

        /// <summary>The pragma that sets a flag of the signature.</summary>
        public static string AttributeSignature(SignatureFlag flag)
        {
            return Attribute("signature_flag", (int)flag);
        }

        /// <summary>The lines joined with line feeds.</summary>
        public static string JoinLines(IEnumerable<string> lines)
        {
            if (lines == null)
                throw new ArgumentNullException("lines");
            return string.Join("\n", lines);
        }
    }
}
