// Stand-in of the host (IDE core) type IRecipeManObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>The recipe manager object of an application. (Members are added as parts need them.)</summary>
    public interface IRecipeManObject
    {
    }
}
