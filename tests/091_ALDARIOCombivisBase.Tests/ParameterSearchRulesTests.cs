using System.Collections.Generic;
using System.Collections.ObjectModel;
using ALDARIO.Combivis.Base.ParameterSearch.Views;
using ALDARIO.Search.Interfaces;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    public class ParameterSearchRulesTests
    {
        class Node : ITreeNode
        {
            public Node(string caption, Node parent, bool captionVisible = true)
            {
                Caption = caption; Parent = parent; IsCaptionVisible = captionVisible;
            }
            public string Caption { get; }
            public ITreeNode Parent { get; }
            public ReadOnlyCollection<ITreeNode> Children => new ReadOnlyCollection<ITreeNode>(new List<ITreeNode>());
            public bool IsCaptionVisible { get; }
            public bool IsSelected() => false;
            public void Select() { }
            public void Unselect() { }
            public void Show() { }
        }

        [Fact]
        public void ResultPath_LongFormatJoinsVisibleCaptionsFromTheRoot_ShortFormatIndentsPerVisibleAncestor()
        {
            var editor = new Node("ParamListEditor", null);
            var hidden = new Node("(root of the pages)", editor, captionVisible: false);
            var page = new Node("Operator parameter", hidden);
            var group = new Node("00.2 Security parameter", page);
            var parameter = new Node("Time-out function", group);

            Assert.Equal("ParamListEditor - Operator parameter - 00.2 Security parameter - Time-out function",
                ParameterSearchViewHelper.FormatTreeNodeAsPath(parameter, true));
            Assert.Equal("            Time-out function", ParameterSearchViewHelper.FormatTreeNodeAsPath(parameter, false));
            Assert.Equal(string.Empty, ParameterSearchViewHelper.FormatTreeNodeAsPath(null, true));
        }
    }
}
