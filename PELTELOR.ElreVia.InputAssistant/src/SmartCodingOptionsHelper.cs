// Written for this build: the input assistant's own reader of the smart coding options it uses (not shipped).
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The smart coding switches the input assistant reads (under the smart coding options' key of the compile options).</summary>
    internal abstract class SmartCodingOptionsHelper
    {
        private static readonly string SHOW_ALL_INSTANCE_VARS = "ShowAllInstanceVars";
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        /// <summary>
        /// Whether the public and private variables of a function block are offered inside it (not only its inputs,
        /// outputs and locals); off when nothing is stored.
        /// </summary>
        public static bool ShowAllInstanceVars
        {
            get
            {
                IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Compile).CreateSubKey(SUB_KEY);
                return key.HasValue(SHOW_ALL_INSTANCE_VARS, typeof(bool)) && (bool)key[SHOW_ALL_INSTANCE_VARS];
            }
        }
    }
}
