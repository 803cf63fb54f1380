/*
 * Grouping node for the comparison tree that shows a fixed title and holds an ordered list of
 * child nodes appended through AddChild.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupComparer
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using PELTELOR.ElreVia.ProjectCompare;

    internal class DiffNodeTitle : IDiffGenericNode
    {
        #region | Constructors |

        public DiffNodeTitle(string strTitle)
        {
            _children = new List<IDiffGenericNode>();
            _strTitle = strTitle;
        }
        #endregion

        #region | Field |

        private readonly string _strTitle;
        private IList<IDiffGenericNode> _children;
        #endregion

        #region | IDiffGenericNode Members |

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Compares titles only, with ordinal string equality, and ignores children. Any node that
        /// is not a DiffNodeTitle is unequal, and two roots built with an empty title always match
        /// flatly.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other)
        {
            DiffNodeTitle d = other as DiffNodeTitle;
            return d != null && d.GetString() == GetString();
        }

        public string GetString()
        {
            return _strTitle;
        }

        #endregion

        #region | Method |

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }

        #endregion
    }
}
