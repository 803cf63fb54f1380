// Stand-in of the host (IDE core) type LanguageModelTypeInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The type info of the language model as parts call it on the later manager interfaces (which the stand-in's
    /// interfaces don't derive from <see cref="ILanguageModelManager3"/>): the manager's own when it is one, else the
    /// stand-in's.
    /// </summary>
    public static class LanguageModelTypeInfo
    {
        static readonly ITypeInfo s_typeInfo = new StandIn.TypeInfo();

        extension(ILanguageModelManager2 languageModelManager)
        {
            public ITypeInfo TypeInfo
            {
                get { return (languageModelManager as ILanguageModelManager3)?.TypeInfo ?? s_typeInfo; }
            }
        }
    }
}
