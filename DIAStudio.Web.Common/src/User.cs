// Missing vendor code (DIAStudio.Web.Common), written for this build: the signed-in user of the product's web service.
namespace DIAStudio.Web.Common
{
    /// <summary>A user signed in to the product's web service.</summary>
    public class User
    {
        public string UserId { get; set; }
    }
}
