// Stand-in of the host's application composer (an IDE core plug-in) type ICompileInfo3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The compile information of the composer, third version.</summary>
    public interface ICompileInfo3 : ICompileInfo2
    {
        /// <summary>The value of the constant expression in the scope of the declaration (long, double, bool or string); null when it is no constant.</summary>
        object FromConstantExpression(IDecl scope, string stExpression);

        /// <summary>Whether the type of the name in the one project is the type of the name in the other.</summary>
        bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2);
    }
}
