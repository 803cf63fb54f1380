// Strings of the safety code checker (part 222): the class that looks them up was not shipped; written for this build
// in the manner of a generated resource class. Its .resx beside it holds the texts.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SafetyChecker.MessageOutput
{
    /// <summary>Texts of the code checker's messages, looked up by the message key.</summary>
    internal static class ErrorMessages
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SafetyChecker.MessageOutput.ErrorMessages", typeof(ErrorMessages).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

    }
}
