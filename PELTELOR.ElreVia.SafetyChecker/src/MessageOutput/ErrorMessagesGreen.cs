// Strings of the safety code checker (part 222): the class that looks them up was not shipped; written for this build
// in the manner of a generated resource class. Its .resx beside it holds the texts.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SafetyChecker.MessageOutput
{
    /// <summary>Texts of the messages of the network variable checks (GreenChecks).</summary>
    internal static class ErrorMessagesGreen
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SafetyChecker.MessageOutput.ErrorMessagesGreen", typeof(ErrorMessagesGreen).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string InternalError
        {
            get { return ResourceManager.GetString("InternalError", Culture); }
        }

        internal static string SndGroupOfListidentsNotUnique
        {
            get { return ResourceManager.GetString("SndGroupOfListidentsNotUnique", Culture); }
        }

        internal static string SndCheckTooManyReceivers
        {
            get { return ResourceManager.GetString("SndCheckTooManyReceivers", Culture); }
        }

        internal static string SndCheckPortMismatch
        {
            get { return ResourceManager.GetString("SndCheckPortMismatch", Culture); }
        }

        internal static string SndCheckListidentsUsedMultipeTimes
        {
            get { return ResourceManager.GetString("SndCheckListidentsUsedMultipeTimes", Culture); }
        }

        internal static string SndCheckNoValidListident
        {
            get { return ResourceManager.GetString("SndCheckNoValidListident", Culture); }
        }

        internal static string SafetyAddressMismatch
        {
            get { return ResourceManager.GetString("SafetyAddressMismatch", Culture); }
        }

        internal static string SndCheckIPMismatch
        {
            get { return ResourceManager.GetString("SndCheckIPMismatch", Culture); }
        }

        internal static string DeclarationContentMismatch
        {
            get { return ResourceManager.GetString("DeclarationContentMismatch", Culture); }
        }

        internal static string RecCheckSenderInvalid
        {
            get { return ResourceManager.GetString("RecCheckSenderInvalid", Culture); }
        }

        internal static string RecCheckListidentsDoNotFitProvided
        {
            get { return ResourceManager.GetString("RecCheckListidentsDoNotFitProvided", Culture); }
        }

        internal static string RecCheckPortMismatch
        {
            get { return ResourceManager.GetString("RecCheckPortMismatch", Culture); }
        }

        internal static string RecCheckListidentsInConflict
        {
            get { return ResourceManager.GetString("RecCheckListidentsInConflict", Culture); }
        }

        internal static string RecCheckTooManyReceivers
        {
            get { return ResourceManager.GetString("RecCheckTooManyReceivers", Culture); }
        }

        internal static string _seeNVLWithSameGroupNo
        {
            get { return ResourceManager.GetString("_seeNVLWithSameGroupNo", Culture); }
        }

        internal static string _seeAssociatedNVL
        {
            get { return ResourceManager.GetString("_seeAssociatedNVL", Culture); }
        }

        internal static string _seeNVLWithListident
        {
            get { return ResourceManager.GetString("_seeNVLWithListident", Culture); }
        }

        internal static string _seeAssociatedNVLWithIP
        {
            get { return ResourceManager.GetString("_seeAssociatedNVLWithIP", Culture); }
        }
    }
}
