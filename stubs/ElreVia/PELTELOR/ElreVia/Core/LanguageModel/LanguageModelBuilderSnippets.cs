// Stand-in of the host (IDE core) builder's snippet parser with the implicit-variables switch (as 013 calls it): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The ST-snippet parse with the switch for implicit variables, as an extension member (the builder has
    /// implementers in the repository without it): the stand-in builder parses the same either way.
    /// </summary>
    public static class LanguageModelBuilderSnippets
    {
        extension(ILanguageModelBuilder3 builder)
        {
            public IStatement ParseSTSnippet(string stCode, bool bAllowImplicit)
            {
                return builder.ParseSTSnippet(stCode);
            }
        }
    }
}
