using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch.Tests
{
    /// <summary>A resource class of a plug-in, as a Designer writes it: one getter per string.</summary>
    public static class ExportStrings
    {
        public static string label_Export
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "Export"; }
        }
    }

    public class ResourcesPatchTests
    {
        [Fact]
        public void ListedStringIsOverriddenInTheUiLanguageOnceTheUiIsReady()
        {
            var config = new ResourceConfig();
            config.ModifiedStrings.Add(new ResourceManagerItem
            {
                PluginName = typeof(ExportStrings).Assembly.GetName().Name,
                Namespace = typeof(ExportStrings).FullName,
                Methodname = "label_Export",
                Culture = new List<LanguageItem> { new LanguageItem { Language = "ko", String = "내보내기" } }
            });
            // The configuration the part reads from its embedded file, made by the test.
            typeof(ModifiedStrings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko");

            PatchHub.Raise(EventId.UIReady);

            Assert.Equal("내보내기", ExportStrings.label_Export);
        }
    }
}
