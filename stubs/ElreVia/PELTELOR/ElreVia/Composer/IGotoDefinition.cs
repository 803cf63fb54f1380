// Stand-in of the host (IDE core) type IGotoDefinition: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A definition specification that finds the definition an identifier of a value refers to (for "go to definition").</summary>
    public interface IGotoDefinition
    {
        ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd);
    }
}
