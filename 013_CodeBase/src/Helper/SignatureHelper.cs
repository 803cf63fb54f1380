/*
 * Holds two attribute name strings as constants. The first name joins two words with an
 * underscore, which the naming-rule suppression permits.
 */
namespace CodeBase.Helper
{
	using System.Diagnostics.CodeAnalysis;
	using System.Security;

	using PELTELOR.ElreVia.Core.Objects;

	public static class SignatureHelper
	{
		[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Name of attribute is constructed by two words name.")]
		public const string AttributeImplicitInitFunction = "implicit_init_function";

		public const string AttributeSubsequent = "subsequent";
	}
}
