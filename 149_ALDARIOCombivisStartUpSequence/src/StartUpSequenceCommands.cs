/*
 * Defines two shared routed UI commands for sending and discarding offline data. The static
 * constructor builds both once, taking their display text from resources, so every binding refers
 * to the same instances.
 */
using System.Windows.Input;
using ALDARIO.Combivis.StartUpSequence.Properties;

namespace ALDARIO.Combivis.StartUpSequence
{
    public static class StartUpSequenceCommands
    {
        static StartUpSequenceCommands()
        {
            SendOfflineData =
                new RoutedUICommand(Resources.SendOfflineData,
                                    "SendOfflineData",
                                    typeof(StartUpSequenceCommands));

            DiscardOfflineData =
                new RoutedUICommand(Resources.DiscardOfflineData,
                                    "DiscardOfflineData",
                                    typeof(StartUpSequenceCommands));
        }

        public static RoutedUICommand SendOfflineData { get; private set; }

        public static RoutedUICommand DiscardOfflineData { get; private set; }
    }
}
