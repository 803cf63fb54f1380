/*
 * Holds a step's name, set once by the constructor.
 */
using PelreLin.BaseClasses;
using PelreLin.CommonUtilities;
using PelreLin.Helper.Logger;
using System.Timers;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class StepInfo
    {
        public StepInfo(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Only code inside this class can change it; null is stored unchanged.
        /// </summary>
        public string Name { get; private set; }
    }
}
