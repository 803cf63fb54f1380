/*
 * Factory that gives each caller a new SplashForm, all built from the one SplashOptions object
 * fixed at construction.
 */
using CommunityToolkit.Diagnostics;

namespace MasterTool
{
    public class CommonSplashFactory : ISplashFactory
    {
        private readonly SplashOptions options;

        public CommonSplashFactory(SplashOptions options)
        {
            // Null options throw here.
            Guard.IsNotNull(options, nameof(options));
            this.options = options;
        }

        public ISplash CreateSplash() => new SplashForm(options);
    }
}
