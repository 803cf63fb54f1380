// Stand-in of the host (IDE core): the name of a project archive category as parts call it. The interface has implementers without it
// (a test's category), so it is an extension member: the category's own Name property when it has one, else its type's name.
namespace PELTELOR.ElreVia.ProjectArchive
{
    public static class ProjectArchiveCategoryNames
    {
        extension(IProjectArchiveCategory category)
        {
            public string Name
            {
                get
                {
                    var property = category.GetType().GetProperty("Name", typeof(string));
                    return property != null ? (string)property.GetValue(category) : category.GetType().Name;
                }
            }
        }
    }
}
