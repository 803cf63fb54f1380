// Stand-in of the host's application composer (an IDE core plug-in) type IMTokenStream: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The tokens read by a parse, one after the other.</summary>
    public interface IMTokenStream
    {
        bool HasToken { get; }

        IMToken Peek();

        void Consume();

        /// <summary>The line and column of the next token (of the end when there is none).</summary>
        int CurrentLine { get; }

        int CurrentColumn { get; }
    }
}
