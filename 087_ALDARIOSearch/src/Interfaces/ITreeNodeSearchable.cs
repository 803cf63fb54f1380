#region Usings

using System.Collections.Generic;

#endregion

// ReSharper disable once CheckNamespace

namespace ALDARIO.Search.Interfaces
{
    /// <summary>
    /// Interface for elements contained in a tree node
    /// </summary>
    public interface ITreeNodeSearchable : ITreeNode
    {
        // Gets all strings to be searched within
        IEnumerable<string> SearchStrings { get; }
    }
}
