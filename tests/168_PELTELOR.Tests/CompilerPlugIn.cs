using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

// The plug-in title carries a compiler version, as the titles of compiler plug-ins do.
[assembly: AssemblyTitle("Test compiler 3.5.99.0")]

namespace PELTELOR.Html5Editor.Tests
{
    /// <summary>A compiler plug-in beside the one of the host: the editor's profile must take the newest.</summary>
    [TypeGuid("{9B1E7C40-2D5A-4F63-8E21-6A4C0D3B7F58}")]
    public class CompilerPlugIn : _ICompilerVersionsProvider
    {
    }
}
