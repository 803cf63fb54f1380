// Missing vendor code (CodeBaseUI.Loader), written for this build from its callers (014's form parameter loader and control
// handlers); not the vendor's own file. Compiled into 014_CodeBaseUI.
using System;

namespace CodeBaseUI.Loader
{
    /// <summary>Names the bound property an event of the form parameter loader is about.</summary>
    public class PropertyEventArgs : EventArgs
    {
        public PropertyEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
