namespace CodeBase.Extensions
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// Contains the extensions of <see cref="IOptionKey"/>.
    /// </summary>
    public static class OptionKeyExtensions
    {
        /// <summary>
        /// Opens subkeys and goes down by path.
        /// </summary>
        /// <param name="optionKey">The option key. </param>
        /// <param name="subKeyNames">The sub key path to go down. </param>
        /// <returns>The target option key or null. </returns>
        public static IOptionKey OpenSubKeyByPath(this IOptionKey optionKey, params string[] subKeyNames)
        {
            // A null start key gives null rather than an exception, so calls can be chained on a
            // missing parent key.
            if (optionKey == null)
            {
                return null;
            }

            var currentig = optionKey;
            // An empty path returns the start key itself.
            foreach (var subKeyName in subKeyNames)
            {
                if (currentig.HasSubKey(subKeyName))
                {
                    currentig = currentig.OpenSubKey(subKeyName);
                }
                else
                {
                    // The first missing segment ends the walk with null; partly opened keys are
                    // not returned.
                    return null;
                }
            }

            return currentig;
        }
    }
}
