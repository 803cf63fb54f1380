// Stand-in of the host (IDE core) type DefaultComparisonAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks a member of an object for the generic comparison of objects: its id and what it stands for.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DefaultComparisonAttribute : Attribute
    {
        public DefaultComparisonAttribute(string stId, ComparisonRelevance relevance)
        {
            Id = stId;
            Relevance = relevance;
        }

        public string Id { get; }

        public ComparisonRelevance Relevance { get; }
    }
}
