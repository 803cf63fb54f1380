// Stand-in of the host (IDE core) type CompiledTypeClasses: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// IsInteger as 247 reads it on a compiled type (an extension member: ICompiledType has implementers in the repository
    /// without it; in the root namespace, so that every caller below it sees it): the whole-number classes.
    /// </summary>
    public static class CompiledTypeClasses
    {
        extension(ICompiledType type)
        {
            public bool IsInteger
            {
                get
                {
                    switch (type.Class)
                    {
                        case TypeClass.SINT:
                        case TypeClass.USINT:
                        case TypeClass.INT:
                        case TypeClass.UInt:
                        case TypeClass.DINT:
                        case TypeClass.UDINT:
                        case TypeClass.LINT:
                        case TypeClass.ULINT:
                        case TypeClass.BYTE:
                        case TypeClass.Word:
                        case TypeClass.DWord:
                        case TypeClass.LWORD:
                            return true;
                        default:
                            return false;
                    }
                }
            }
        }
    }
}
