// Stand-in of the host (IDE core) type PasswordContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>Keeps the passwords entered for a file while the context lives (the stand-in asks for none).</summary>
    public class PasswordContext : IDisposable
    {
        public PasswordContext(string stPath)
        {
            Path = stPath;
        }
        
        public string Path { get; }
        
        public void Dispose()
        {
        }
    }
}
