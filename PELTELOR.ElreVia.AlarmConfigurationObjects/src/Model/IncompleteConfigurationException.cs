// Written for this build: part of 101's own code that was not shipped.
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A part of an alarm configuration lacks a setting it needs.</summary>
    [Serializable]
    public class IncompleteConfigurationException : Exception
    {
        public IncompleteConfigurationException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
