// Written for this build: 082's string resource class (its generated Resource1.Designer.cs was not shipped); the texts are in Resource1.resx.
namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    using System.Globalization;
    using System.Resources;

    /// <exclude/>
    internal static class Resource1
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ScriptDriverSystem.Resource1", typeof(Resource1).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ChooseDirectoryTitle
        {
            get { return ResourceManager.GetString("ChooseDirectoryTitle", Culture); }
        }

        internal static string ChooseNeedsIMessageService4
        {
            get { return ResourceManager.GetString("ChooseNeedsIMessageService4", Culture); }
        }

        internal static string ControlZAborts
        {
            get { return ResourceManager.GetString("ControlZAborts", Culture); }
        }

        internal static string MultilineAbortable
        {
            get { return ResourceManager.GetString("MultilineAbortable", Culture); }
        }

        internal static string MultilineMenu
        {
            get { return ResourceManager.GetString("MultilineMenu", Culture); }
        }

        internal static string OpenFileTitle
        {
            get { return ResourceManager.GetString("OpenFileTitle", Culture); }
        }

        internal static string PasswordEntry
        {
            get { return ResourceManager.GetString("PasswordEntry", Culture); }
        }

        internal static string ProcessedPrompt
        {
            get { return ResourceManager.GetString("ProcessedPrompt", Culture); }
        }

        internal static string SaveFileTitle
        {
            get { return ResourceManager.GetString("SaveFileTitle", Culture); }
        }

        internal static string TextEntry
        {
            get { return ResourceManager.GetString("TextEntry", Culture); }
        }

        internal static string UnknownEnumValueX0ForSimplePromptHandling
        {
            get { return ResourceManager.GetString("UnknownEnumValueX0ForSimplePromptHandling", Culture); }
        }

        internal static string UserNameEntry
        {
            get { return ResourceManager.GetString("UserNameEntry", Culture); }
        }
    }
}
