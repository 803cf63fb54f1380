// Missing vendor code (ALDARIO.Combivis.Base.QuickStartMenu.QuickStartMenuUtilities), written for part 107: entries of the quick-start menu made of standard commands.
using System;
using System.Windows.Media;

namespace ALDARIO.Combivis.Base.QuickStartMenu.QuickStartMenuUtilities
{
    public static class QuickStartMenuHelper
    {
        /// <summary>The group of the entries about the controller's project.</summary>
        public const string Category_PLC = "PLC";

        /// <summary>The group of the entries about online work.</summary>
        public const string Category_Online = "Online";

        /// <summary>An entry that runs the standard command with the guid.</summary>
        public static IQuickStartMenuCommand CreateQuickStartCommandFromStandardCommand(Guid commandGuid, string category, int priority, ImageSource icon = null, string iconTooltip = null)
        {
            return new StandardCommandQuickStartMenuCommand(commandGuid, category, priority, icon, iconTooltip);
        }

        class StandardCommandQuickStartMenuCommand : IQuickStartMenuCommand
        {
            public StandardCommandQuickStartMenuCommand(Guid commandGuid, string category, int priority, ImageSource icon, string iconTooltip)
            {
                CommandGuid = commandGuid;
                Category = category;
                Priority = priority;
                Icon = icon;
                IconTooltip = iconTooltip;
            }

            public Guid CommandGuid { get; private set; }
            public string Category { get; private set; }
            public int Priority { get; private set; }
            public ImageSource Icon { get; private set; }
            public string IconTooltip { get; private set; }
        }
    }
}
