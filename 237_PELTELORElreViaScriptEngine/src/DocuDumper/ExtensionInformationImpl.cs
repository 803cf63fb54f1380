/*
 * Records that one type extends another, as declared by an extends attribute, with both types
 * stored as ids resolved through Root. Instances sort by base type, then extension type, then
 * explanation, then since. Equality is defined as a zero comparison, so two records with the same
 * four strings count as duplicates.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    /// <summary>
    /// Container for Extension Information
    /// </summary>
    public sealed class ExtensionInformationImpl : IComparable<ExtensionInformationImpl>, IEquatable<ExtensionInformationImpl>
    {
        public ExtensionInformationImpl(Root root, Type extendedBaseType, Type extensionType, string explanation, string since)
        {
            // When Root returns no id, the type's ToString text is stored instead, so neither type
            // string ends up null.
            ExtendedBaseType = root.CheckTypeAndGetId(extendedBaseType) ?? extendedBaseType.ToString();
            ExtensionType = root.CheckTypeAndGetId(extensionType) ?? extensionType.ToString();
            Explanation = explanation;
            // A missing since becomes "", which matches the DefaultValue attribute, so Json.NET
            // drops it.
            Since = since ?? "";
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public string Since { get; }
        public string ExtendedBaseType { get; }
        public string ExtensionType { get; }
        public string Explanation { get; }

        public int CompareTo(ExtensionInformationImpl other)
        {
          // A reference check returns 0 at once when an instance is compared with itself.
          if (this == other) return  0;

          var result = StringComparer.Ordinal.Compare(ExtendedBaseType,other.ExtendedBaseType);
          if (result == 0)
          {
              result = StringComparer.Ordinal.Compare(ExtensionType, other.ExtensionType);
          }
          if (result == 0)
          {
              result = StringComparer.Ordinal.Compare(Explanation, other.Explanation);
          }

          if (result == 0)
          {
              result = StringComparer.Ordinal.Compare(Since, other.Since);
          }

            return result;
        }

        public bool Equals(ExtensionInformationImpl other)
        {
            return this.CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
          var other = obj as ExtensionInformationImpl;
            if (other == null) return false;
          return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Only the two type strings are hashed; records that compare equal share those
            // strings, so equal records still get equal hashes.
            return ExtendedBaseType.GetHashCode() ^ 13 * ExtensionType.GetHashCode();
        }
    }
}
