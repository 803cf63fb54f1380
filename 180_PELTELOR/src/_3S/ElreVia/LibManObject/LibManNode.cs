namespace PELTELOR.ElreVia.LibManObject
{
    using System.Collections.Generic;

    /// <summary>
    /// Implements ILibManNode
    /// </summary>
    class LibManNode : ILibManNode
    {
        private ILibManNode _parentNode;
        private ILibManNode _recursionNode;
        private List<ILibManNode> _childNodes = new List<ILibManNode>();
        private long _id;
        private IManagedLibrary _managedLibrary;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LibManNode"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="id">The reference manager ID.</param>
        /// <param name="managedLibrary">The managed library.</param>
        internal LibManNode(LibManNode parentNode, long id, IManagedLibrary managedLibrary)
        {
            // The child attaches itself to its parent. A tree is built by creating nodes top-down
            // and passing the parent in.
            _parentNode = parentNode;
            if (parentNode != null)
                parentNode._childNodes.Add(this);
            _id = id;
            _managedLibrary = managedLibrary;
            // Recursion detection walks up the ancestors and records the nearest one whose library
            // has the same DisplayName. For a chain A -> B -> A, the inner A gets the outer A as
            // its RecursionNode. Only the display name is compared. A node without a library is
            // never recursive, and library-less ancestors are skipped.
            if (_managedLibrary != null)
            {
                ILibManNode node;
                for (node = _parentNode; node != null; node = node.ParentNode)
                    if ((node.ManagedLibrary != null) && (node.ManagedLibrary.DisplayName == managedLibrary.DisplayName))
                    {
                        _recursionNode = node;
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        public ILibManNode ParentNode { get { return _parentNode; } }

        /// <summary>
        /// Gets a list of the child nodes.
        /// </summary>
        /// <value>The child nodes.</value>
        public IEnumerable<ILibManNode> ChildNodes { get { return _childNodes; } }

        /// <summary>
        /// Gets the recursion node.
        /// Set, if the node is a recursive reference
        /// </summary>
        /// <value>The recursion node.</value>
        public ILibManNode RecursionNode { get { return _recursionNode; } }

        /// <summary>
        /// Gets the id.
        /// Reference manager id
        /// </summary>
        /// <value>The id.</value>
        public long Id { get { return _id; } }
        
        /// <summary>
        /// Gets the managed library.
        /// </summary>
        /// <value>The managed library.</value>
        public IManagedLibrary ManagedLibrary { get { return _managedLibrary; } }
    }
}
