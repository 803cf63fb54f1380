using ALDARIO.DocumentDatabase.XmlDataModel.Utilities.TreeView;
using ALDARIO.DocumentDatabase.XmlDataModel.XmlElements.DocumentDatabase;
using System.Windows.Forms;
using Xunit;

namespace ALDARIO.DocumentDatabase.XmlDataModel.Tests
{
    public class TreeNodeDocumentGroupTests
    {
        [Fact]
        public void NodeShowsTheGroupNameAndCarriesTheGroup()
        {
            var group = new DocumentGroup { LocalizedName = "Manuals" };
            var tree = new TreeView();

            var node = new TreeNodeDocumentGroup(group);
            tree.Nodes.Add(node);

            Assert.Equal("Manuals", tree.Nodes[0].Text);
            Assert.Same(group, ((TreeNodeDocumentGroup)tree.Nodes[0]).Tag);
        }
    }
}
