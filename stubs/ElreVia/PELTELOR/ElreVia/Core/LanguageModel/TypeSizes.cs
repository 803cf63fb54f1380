// Stand-in of the host (IDE core) type members TypeSizes (the size of a type in a scope, as 013 asks a language model type): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The size of a type in a scope, as an extension member of <see cref="IType"/>: a compiled type answers it; another
    /// type of the stand-in has no size.
    /// </summary>
    public static class TypeSizes
    {
        extension(IType type)
        {
            public int Size(IScope scope)
            {
                var compiled = type as ICompiledType;
                if (compiled == null)
                    throw new System.NotSupportedException("The type has no size outside a compiled application.");
                return compiled.Size(scope);
            }
        }
    }
}
