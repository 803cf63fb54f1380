/*
 * A named source that gives its assembly and a configuration path.
 */
using System.Reflection;

namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public interface IDDFWrapperSource
    {
        string Name { get; }
        Assembly SourceAssembly { get; }
        string ConfigPath { get; }
    }
}
