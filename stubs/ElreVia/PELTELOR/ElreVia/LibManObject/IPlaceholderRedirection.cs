// Stand-in of the host (IDE core) type IPlaceholderRedirection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The libraries that placeholders of a library manager object are redirected to. Implemented by parts
    /// (180's LibManObject): members added here must be there too.
    /// </summary>
    public interface IPlaceholderRedirection
    {
        /// <summary>The library the placeholder is redirected to, or null.</summary>
        string GetRedirectedPlaceholderResolution(string stPlaceholderName);

        /// <summary>Redirects the placeholder to the library; null removes the redirection.</summary>
        void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution);
    }
}
