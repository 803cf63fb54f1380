// Written for this build: the startup command's options (not shipped): the project archive categories of the source written to the
// card, kept in the user's options.
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal static class ProjectOptionsHelper
    {
        private const string SUB_KEY = "{8C1E5B27-4D93-4A0F-B6E2-7F3A9D1C5E84}";
        private const string SOURCE_DOWNLOAD_CONTENT = "SourceDownloadContent";

        private static IOptionKey Key => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);

        /// <summary>The guids of the archive categories chosen (none until chosen).</summary>
        public static Guid[] SourceDownloadContent
        {
            get
            {
                IOptionKey key = Key;
                return key.HasValue(SOURCE_DOWNLOAD_CONTENT, typeof(Guid[])) ? (Guid[])key[SOURCE_DOWNLOAD_CONTENT] : new Guid[0];
            }
            set
            {
                Key[SOURCE_DOWNLOAD_CONTENT] = value ?? new Guid[0];
            }
        }
    }
}
