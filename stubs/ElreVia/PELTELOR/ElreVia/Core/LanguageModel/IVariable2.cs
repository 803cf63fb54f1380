// Stand-in of the host (IDE core) type IVariable2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the variable interface. (Members are added as parts need them.)</summary>
    public interface IVariable2 : IVariable
    {
        /// <summary>Sets an attribute of the variable (a new value replaces the old one).</summary>
        void AddAttribute(string stAttribute, string stValue);

        /// <summary>The names of the variable's attributes.</summary>
        string[] Attributes { get; }

        /// <summary>Where the variable's name stands in its declaration.</summary>
        ISourcePosition SourcePosition { get; }
    }
}
