using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>
    /// Ordered collection of patterns; RemoveAt uses the enumeration order.
    /// </summary>
    [ReleasedInterface]
    public interface IMessagePatterns : System.Collections.Generic.IEnumerable<IMessagePattern>
    {
        /// <summary>add message pattern to collection</summary>
        void Add(IMessagePattern msg);
        /// <summary>Remove the message pattern on index position</summary>
        /// <param name="index">Pattern index</param>
        void RemoveAt(int index);
        /// <summary>Remove all message patterns</summary>
        void Clear();
        /// <summary>
        /// Return number of message patterns
        /// </summary>
        int Count { get; }

        /// <summary>Load configuration for all message patterns.</summary>
        /// <param name="stConfig">Xml Configuration</param>
        void Load(string stConfig);
        /// <summary>Save configuration for all message patterns.</summary>
        /// <returns>Xml Configuration</returns>
        string Save();
    }
}
