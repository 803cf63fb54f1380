using PELTELOR.ElreVia.Core.Options;

namespace CodeBase.Helper
{
    /// <summary>Helper for package manager related tools.</summary>
    public static class PackageManagerHelper
    {
        /// <summary>The rating scheduler key name.</summary>
        private const string RatingSchedulerKeyName = "{717FF764-BC0D-4052-A7CF-BF5059A78206}";

        /// <summary>The suppress rating reminder value name.</summary>
        private const string SuppressRatingReminderValueName = "SuppressRatingReminderDialog";

        /// <summary>The rating scheduler key.</summary>
        private static IOptionKey ratingSchedulerKey = GetRatingSchedulerKey();

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="SuppressRatingReminder"/> will be requested or not.
        /// </summary>
        public static bool SuppressRatingReminder
        {
            // A missing or non-boolean value reads as false instead of throwing on the cast.
            get => ratingSchedulerKey.HasValue(SuppressRatingReminderValueName, typeof(bool)) &&
                   (bool)ratingSchedulerKey[SuppressRatingReminderValueName];
            set => ratingSchedulerKey[SuppressRatingReminderValueName] = value;
        }

        /// <summary>Suppresses the package manager rating window.</summary>
        public static void SuppressProductRatingWindow()
        {
            SuppressRatingReminder = true;
        }

        /// <summary>Gets the rating scheduler key or creates it as necessary.</summary>
        /// <returns>A <see cref="IOptionKey"/> instance.</returns>
        private static IOptionKey GetRatingSchedulerKey()
        {
            // The key is opened or created once, when the class is first used, under the user
            // option root.
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User);

            // Opening when present and creating otherwise avoids failing on first run and avoids
            // recreating an existing key.
            return key.HasSubKey(RatingSchedulerKeyName) ?
                   key.OpenSubKey(RatingSchedulerKeyName) :
                   key.CreateSubKey(RatingSchedulerKeyName);
        }
    }
}
