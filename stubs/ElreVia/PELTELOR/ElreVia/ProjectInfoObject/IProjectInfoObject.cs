// Stand-in of the host (IDE core) type IProjectInfoObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>The project information object (title, version, description, ...). (Members are added as parts need them.)</summary>
    public interface IProjectInfoObject : Core.Objects.IObject
    {
        /// <summary>The value of the named property; null when it is not set.</summary>
        object GetValue(string stKey);

        void PutValue(string stKey, object value);

        /// <summary>Whether the property is set.</summary>
        bool ContainsValue(string stKey);

        /// <summary>Whether the project generates accessor functions for its properties.</summary>
        bool GeneratePropertyAccessorFunctions { get; set; }
    }
}
