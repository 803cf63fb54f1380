using NetExtensions;

namespace CodeBase.Customization
{
    /// <summary>
    /// Stores a name for a profile type.
    /// </summary>
    public class LocalizedProfile
    {
        /// <summary>
        /// Init new instance of <see cref="LocalizedProfile"/>.
        /// </summary>
        /// <param name="name">Technical name of profile type.</param>
        /// <param name="localizedName">Localized name of profile. This is for GUI.</param>
        public LocalizedProfile(string name, string localizedName)
        {
            // Both names are required; an empty string still passes this check.
            Contracts.RequireArgNotNull(name, nameof(name));
            Contracts.RequireArgNotNull(localizedName, nameof(localizedName));

            Name = name;
            LocalizedName = localizedName;
        }

        /// <summary>
        /// Technical name of profile type.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Localized name of profile. This is for GUI.
        /// </summary>
        public string LocalizedName { get; }

        /// <summary>
        /// The localized name is returned because it is the one shown in the GUI.
        /// </summary>
        public override string ToString()
        {
            return LocalizedName;
        }
    }
}
