// Written for this build: the strings of extract function (its resource class was not shipped), read from Resources.resx.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ExtractFunction
{
    internal static class Resources
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ExtractFunction.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ExtractCommandName
        {
            get { return ResourceManager.GetString("ExtractCommandName", Culture); }
        }

        internal static string ExtractDescription
        {
            get { return ResourceManager.GetString("ExtractDescription", Culture); }
        }

        internal static string InvalidIdentifier
        {
            get { return ResourceManager.GetString("InvalidIdentifier", Culture); }
        }

        internal static string NewFunctionName
        {
            get { return ResourceManager.GetString("NewFunctionName", Culture); }
        }

        internal static string NewGetterName
        {
            get { return ResourceManager.GetString("NewGetterName", Culture); }
        }

        internal static string NewMethodName
        {
            get { return ResourceManager.GetString("NewMethodName", Culture); }
        }

        internal static string NoStatementSelected
        {
            get { return ResourceManager.GetString("NoStatementSelected", Culture); }
        }

        internal static string ObjectAlreadyExists
        {
            get { return ResourceManager.GetString("ObjectAlreadyExists", Culture); }
        }

        internal static string SnippetContainsJump
        {
            get { return ResourceManager.GetString("SnippetContainsJump", Culture); }
        }

        internal static string UnsupportedLanguage
        {
            get { return ResourceManager.GetString("UnsupportedLanguage", Culture); }
        }

        internal static string UnsupportedObjectType
        {
            get { return ResourceManager.GetString("UnsupportedObjectType", Culture); }
        }
    }
}
