// Stand-in of the host (IDE core) type StringTables: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// CreateStringRef as parts call it on <see cref="IStringTable"/>, which has an implementer in the repository
    /// without it (part 222's safety string table reader), so it is an extension member: a table that is an
    /// <see cref="IStringTable3"/> creates the string; another gives a plain reference that carries the text.
    /// </summary>
    public static class StringTables
    {
        sealed class PlainStringRef : IStringRef
        {
            public PlainStringRef(string stNamespace, string stIdentifier, string stDefault)
            {
                Namespace = stNamespace;
                Identifier = stIdentifier;
                Default = stDefault;
            }

            public string Namespace { get; }

            public string Identifier { get; }

            public string Default { get; }
        }

        extension(IStringTable table)
        {
            public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
            {
                var table3 = table as IStringTable3;
                return table3 != null ? table3.CreateStringRef(stNamespace, stIdentifier, stDefault)
                    : new PlainStringRef(stNamespace, stIdentifier, stDefault);
            }
        }
    }
}
