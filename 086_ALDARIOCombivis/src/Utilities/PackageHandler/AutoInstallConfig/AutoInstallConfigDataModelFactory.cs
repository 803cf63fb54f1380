/*
 * Turns the deserialized XML auto-install configuration into data-model objects. A null input at
 * any level, or a missing Item, gives null rather than an exception. Component and profile sets
 * are resolved in two steps: first the custom type is tested on the Item, then the choice element
 * name is switched on. CreateConfig combines both sets with the HideInUi flag; a null set in the
 * result makes AutoInstallConfigHandler fall back to its defaults.
 */
using System;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig
{
    public class AutoInstallConfigDataModelFactory
    {
        /// <summary>
        /// A custom entry is recognized by its type and carries its component IDs into the model.
        /// </summary>
        public IAutoInstallConfigDataModelComponentSet CreateComponentSet(AutoInstallConfigComponentSet xmlComponentSet)
        {
            if (xmlComponentSet == null)
            {
                return null;
            }

            var componentSetEntry = xmlComponentSet.Item;
            if (componentSetEntry == null)
            {
                return null;
            }

            var customComponentSetEntry = componentSetEntry as AutoInstallConfigComponentSetCustomComponentSet;
            if (customComponentSetEntry != null)
            {
                return new AutoInstallConfigDataModelCustomComponentSet(customComponentSetEntry.ComponentIDs);
            }

            // The CustomComponentSet case is reached only when Item is not the custom type, and it
            // yields null; an unlisted choice value throws ArgumentOutOfRangeException.
            switch (xmlComponentSet.ItemElementName)
            {
                case ItemChoiceType1.CompleteComponentSet: return new AutoInstallConfigDataModelCompleteComponentSet();
                case ItemChoiceType1.CustomComponentSet: return null;
                case ItemChoiceType1.TypicalComponentSet: return new AutoInstallConfigDataModelTypicalComponentSet();
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same scheme as CreateComponentSet: a custom entry passes on its profile names, and the
        /// other choices map to fixed profile-set objects.
        /// </summary>
        public IAutoInstallConfigDataModelTargetProfileSet CreateTargetProfileSet(AutoInstallConfigTargetProfileSet xmlTargetProfileSet)
        {
            if (xmlTargetProfileSet == null)
            {
                return null;
            }

            var targetProfileSetEntry = xmlTargetProfileSet.Item;
            if (targetProfileSetEntry == null)
            {
                return null;
            }

            var customProfileSetEntry = targetProfileSetEntry as AutoInstallConfigTargetProfileSetCustomProfileSet;
            if (customProfileSetEntry != null)
            {
                return new AutoInstallConfigDataModelCustomProfileSet(customProfileSetEntry.Profiles);
            }

            switch (xmlTargetProfileSet.ItemElementName)
            {
                case ItemChoiceType.AllProfilesProfileSet: return new AutoInstallConfigDataModelAllProfilesProfileSet();
                case ItemChoiceType.BaseVersionProfileSet: return new AutoInstallConfigDataModelBaseVersionProfileSet();
                // Reached only when Item is not the custom profile type, so no profile list is
                // available and null is returned.
                case ItemChoiceType.CustomProfileSet: return null;
                case ItemChoiceType.FullVersionProfileSet: return new AutoInstallConfigDataModelFullVersionProfileSet();
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The two sets are built independently, so a config may have one set and lack the other.
        /// </summary>
        public IAutoInstallConfigDataModel CreateConfig(global::AutoInstallConfig xmlConfig)
        {
            if (xmlConfig == null)
            {
                return null;
            }

            var targetProfileSet = CreateTargetProfileSet(xmlConfig.TargetProfileSet);
            var componentSet = CreateComponentSet(xmlConfig.ComponentSet);

            var hideInUi = evaluateHideInUi(xmlConfig);

            return new AutoInstallConfigDataModel(targetProfileSet, componentSet, hideInUi);
        }

        /// <summary>
        /// Only the presence of the HideInUI element matters: any non-null value, whatever its
        /// content, gives true.
        /// </summary>
        private static bool evaluateHideInUi(global::AutoInstallConfig xmlConfig)
        {
            bool hideInUi = false;
            if (xmlConfig.HideInUI != null)
            {
                hideInUi = true;
            }

            return hideInUi;
        }
    }
}
