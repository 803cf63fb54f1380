// Stand-in of the host's application composer (an IDE core plug-in) type IModuleDeclObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The object that holds the declaration of a module (its text).</summary>
    public interface IModuleDeclObject : IObject
    {
        ITextDocument DeclText { get; }
    }
}
