using System.Collections.Generic;
using System.Windows.Forms;
using ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces.Tests
{
    /// <summary>The document database of this test, under the guid the helper asks for: documentation files by configuration id.</summary>
    [TypeGuid("{3453955E-3E6C-4933-94BB-D84B884FA0EB}")]
    public class TestDocumentDatabase : IDocumentDatabaseAccessor
    {
        public Form OpenedPackagesForm { get; set; }
        public IXML_DocumentationSettingViewModel GetDocumentationSettingForConfigId(int configId) => null;
        public string GetDocumentationFileForConfigId(int configId) => configId == 42 ? "manual_42.pdf" : null;
        public void OpenPdfFile(string fileName) { }
        public void SearchInPdfFile(string fileName, string searchString) { }
        public void ShowParameterDocumentation(IXML_ParameterBaseViewModel parameter) { }
        public void ShowParameterDocumentation(int configId, ushort address) { }
        public void OpenDocumentDatabaseView() { }
        public void OpenDocumentDatabaseView(IEnumerable<string> articleNumbers, IEnumerable<string> languages, IEnumerable<string> categories, IEnumerable<string> classifications, IEnumerable<string> fileExtensions, string displayName) { }
        public void OpenDocumentDatabaseView(IEnumerable<string> articleNumbers, IEnumerable<string> languages, IEnumerable<string> categories, IEnumerable<string> classifications, IEnumerable<string> fileExtensions, string displayName, bool expandTree) { }
        public bool IsAccessAllowed() => true;
        public IDocumentDatabaseIDs GetDocumentDatabaseIDs() => null;
        public void ShowCOMBIVISManual() { }
    }

    public class DocumentDatabaseInterfacesHelperTests
    {
        [Fact]
        public void FindsTheDocumentDatabaseAndCreatesItsAccessorOnce()
        {
            Assert.True(DocumentDatabaseInterfacesHelper.DocumentDatabaseAvailable);
            IDocumentDatabaseAccessor accessor = DocumentDatabaseInterfacesHelper.DocumentDatabaseAccessor;

            Assert.Equal("manual_42.pdf", accessor.GetDocumentationFileForConfigId(42));
            Assert.Same(accessor, DocumentDatabaseInterfacesHelper.DocumentDatabaseAccessor);
        }
    }
}
