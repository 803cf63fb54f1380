using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class DocumentationTests
    {
        const string MANIFEST = "{\"header\":{\"version\":\"1.0\"},\"library\":{\"version\":\"3.1.0.0\"},\"inventory\":{\"label\":{\"index\":{\"location\":\"index.html\"}}}}";

        /// <summary>A compiled library brings its documentation (a zip in its auxiliary entry "__lmd__"): installing it unpacks it, and the provider finds the page of the library.</summary>
        [Fact]
        public void DocumentationOfAnInstalledCompiledLibrary_IsFoundByItsManifest()
        {
            Host.Install(Host.MakeLibrary("Docs", "3.1.0.0", "Acme", ".compiled-library", content: nProject =>
            {
                SystemInstances.ObjectMgr.PutAuxiliaryFileEntry(nProject, "__languagemodel", new MemoryStream(new byte[] { 0 }));
                SystemInstances.ObjectMgr.PutAuxiliaryFileEntry(nProject, "__lmd__", Host.Zip("manifest.json", MANIFEST, "index.html", "<html>Docs</html>"));
            }));
            var provider = (DocumentationProvider)Host.Libraries.DocumentationProvider;

            Uri page = provider.TryGetLibraryDocumentation("Docs, 3.1.0.0 (Acme)", Guid.Empty, out bool bManifestFound, out Version version);

            string stFolder = DocumentationProvider.GetLibraryDocumentationRoot("Docs", "Acme", new Version(3, 1, 0, 0));
            Assert.Equal(Path.Combine(stFolder, DocumentationProvider.DEFAULT_CULTURE, "index.html"), page.LocalPath);
            Assert.Equal("<html>Docs</html>", File.ReadAllText(page.LocalPath));
            Assert.True(bManifestFound);
            Assert.Equal(new Version(3, 1, 0, 0), version);
        }

        [Fact]
        public void LibraryWithoutDocumentation_HasNoPage()
        {
            Host.Install(Host.MakeLibrary("Bare", "1.0.0.0", "Acme"));
            var provider = (DocumentationProvider)Host.Libraries.DocumentationProvider;

            Assert.Null(provider.TryGetLibraryDocumentation("Bare, 1.0.0.0 (Acme)", Guid.Empty, out bool bManifestFound, out _));
            Assert.False(bManifestFound);
        }

        [Fact]
        public void LibraryThatIsNotInstalled_HasNoPage()
        {
            var provider = (DocumentationProvider)Host.Libraries.DocumentationProvider;

            Assert.Null(provider.GetLibraryDocumentation("Missing, 1.0.0.0 (Acme)", Guid.Empty, false, null));
        }
    }
}
