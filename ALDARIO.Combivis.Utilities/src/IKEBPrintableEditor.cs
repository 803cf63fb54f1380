// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 127: an ALDARIO editor that prints itself.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>An editor of the ALDARIO plug-ins that prints its content itself (the print command asks it).</summary>
    public interface IKEBPrintableEditor
    {
        /// <summary>Whether the editor can print now.</summary>
        bool Printable { get; }

        void Print();
    }
}
