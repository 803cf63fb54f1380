using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ALDARIO.Search;
using ALDARIO.Search.Enums;
using ALDARIO.Search.Interfaces;
using ALDARIO.Search.Tree;
using Xunit;

namespace ALDARIO.Search.Tests
{
    public class SearcherTests
    {
        private class Node : ITreeNodeParentSettable, ITreeNodeSearchable
        {
            private readonly List<ITreeNode> _children = new List<ITreeNode>();
            private bool _selected;

            public Node(string caption, params Node[] children)
            {
                Caption = caption;
                foreach (var child in children)
                {
                    child.Parent = this;
                    _children.Add(child);
                }
            }

            public string Caption { get; }
            public ITreeNode Parent { get; set; }
            public ReadOnlyCollection<ITreeNode> Children => _children.AsReadOnly();
            public bool IsCaptionVisible => true;
            public IEnumerable<string> SearchStrings => new[] { Caption };
            public bool IsSelected() => _selected;
            public void Select() => _selected = true;
            public void Unselect() => _selected = false;
            public void Show() { }
        }

        private static Searcher MakeSearcher(string text, SearchOptions options)
        {
            var searcher = new Searcher { SearchString = text, SearchOptions = options };
            searcher.AddNode(new Node("Page", new Node("motor speed", new Node("Motor torque")), new Node("motorway")));
            return searcher;
        }

        private static List<string> Hits(Searcher searcher, int count)
        {
            var hits = new List<string>();
            for (int i = 0; i < count && searcher.MoveNext(); i++)
            {
                hits.Add(((ITreeNode)searcher.Current).Caption);
            }
            return hits;
        }

        [Fact]
        public void SearchWalksTheTreeInOrderAndWrapsAround()
        {
            var searcher = MakeSearcher("motor", SearchOptions.WrapAround);
            Assert.Equal(new[] { "motor speed", "Motor torque", "motorway", "motor speed" }, Hits(searcher, 4));
        }

        [Fact]
        public void WholeWordAndCaseOptionsNarrowTheHits()
        {
            Assert.Equal(new[] { "motor speed" }, Hits(MakeSearcher("motor", SearchOptions.MatchWholeWord | SearchOptions.MatchCase), 4));
            Assert.Equal(new[] { "motor speed", "Motor torque" }, Hits(MakeSearcher("motor", SearchOptions.MatchWholeWord), 4));
            Assert.Empty(Hits(MakeSearcher("  ", SearchOptions.WrapAround), 4));
        }

        [Fact]
        public void SelectingAHitUnselectsTheRestOfItsTree()
        {
            var searcher = MakeSearcher("torque", SearchOptions.None);
            var page = searcher.GetNode(0);
            page.Children[1].Select();
            Assert.True(searcher.MoveNext());
            searcher.SelectSearchableTreeNode((ITreeNodeSearchable)searcher.Current);
            Assert.Equal(new[] { "Motor torque" },
                page.GetSubNodes(n => n.IsSelected()).Select(n => n.Caption).ToArray());
        }
    }
}
