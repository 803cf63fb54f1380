/*
 * Builds the view-layer entries of a parameter list, each wrapping a storage item that holds the
 * persisted fields. GenerateEntryFromStorageModel picks the wrapper for an existing storage
 * object. It chooses by the object's runtime type and, for special items, by their Type. CopyEntry
 * reuses it on a clone of an entry's storage item. The Create methods build a fresh storage item
 * from their arguments and wrap it. The device-parameter overload also derives the stored access
 * flags from the parameter's XML description.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Factories
{
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;
    using ALDARIO.ParameterModel;
    using ALDARIO.Combivis.ParameterModel.Utilities;
    using ALDARIO.ParameterModel.ViewModel.Parameter;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Provides functions to create new parameters or to transform them between StorageModel and ViewModel
    /// </summary>
    [TypeGuid("{A30D45B5-D972-4C33-AE79-C3756CE72363}")]
    public class ParameterListEntryFactory : IParameterListEntryFactory
    {
        /// <summary>
        /// Transforms a parameterList entry from StorageModel to ViewModel
        /// </summary>
        /// <param name="storageEntry">the StorageModel object</param>
        /// <returns>the ViewModel object</returns>
        public static IParameterListEntry GenerateEntryFromStorageModel(PELTELOR.ElreVia.Core.Objects.GenericObject2 storageEntry)
        {
            // Default storage items are checked first. Anything else must be a special item, whose
            // Type picks the wrapper.
            if (storageEntry is DefaultListParameterStorageItem)
            {
                return new ViewModel.DefaultParameterListEntry((DefaultListParameterStorageItem)storageEntry);
            }

            else
            {
                var spl = storageEntry as SpecialListParameterStorageItem;
                if (spl != null)
                {
                    switch (spl.Type)
                    {
                        case SpecialListParameterType.EmptyLine:
                            return new ViewModel.EmptyLineParameterListEntry(spl);

                        case SpecialListParameterType.Delay:
                            return new ViewModel.DelayParameterListEntry(spl);

                        default:
                            // Any special type other than EmptyLine or Delay, for example Default
                            // on a special item, is rejected here with its type named in the
                            // message.
                            throw new System.ArgumentException("SpecialListParameterStorageItem with type '" + spl.Type + "' was not expected!", "storageEntry");
                    }
                }
            }

            // Reached for null and for any storage class that is neither a default nor a special
            // item. A null input is reported as "[null]" instead of a type name.
            throw new System.ArgumentException("Unknown parameter entry stored: " + ((storageEntry == null) ? "[null]" : storageEntry.GetType().ToString()), "storageEntry");
        }

        public IEmptyLineParameterListEntry CreateEmptyLineEntry(string comment = "")
        {
            return new ViewModel.EmptyLineParameterListEntry(
                new SpecialListParameterStorageItem() { Type = SpecialListParameterType.EmptyLine, Comment = comment });
        }

        public IDelayParameterListEntry CreateDelayEntry(int value, string comment = "")
        {
            // The delay value goes into the item's OfflineValue, the same field default entries
            // use for their value.
            return new ViewModel.DelayParameterListEntry(
                new SpecialListParameterStorageItem() { Type = SpecialListParameterType.Delay, OfflineValue = value, Comment = comment });
        }

        public IDefaultParameterListEntry CreateParameterEntry(IXML_ParameterBaseViewModel xmlParameter, int deviceReference, string comment = "")
        {
            // Resolves the XML description and device reference into a device parameter, then
            // delegates to the other overload so both paths fill the storage item the same way.
            var aldarioParameter = ParameterModelUtilities.CreateDeviceParameter(xmlParameter, deviceReference);
            return CreateParameterEntry(aldarioParameter, comment);
        }

        /// <summary>
        /// Copy a parameterList entry through the storage
        /// </summary>
        /// <param name="entry">the entry for copy</param>
        /// <returns>a copy of the entry</returns>
        public IParameterListEntry CopyEntry(IParameterListEntry entry)
        {
            // The copy wraps a clone of the storage item rather than the source's item. Its
            // PositionID is reset to -1, so it does not carry the source's position.
            // CreateParameterListObject assigns positions afresh from LastUsedPositionId.
            IParameterListEntry newEntry = GenerateEntryFromStorageModel((PELTELOR.ElreVia.Core.Objects.GenericObject2)entry.GetStorageModelEntry().Clone());
            newEntry.PositionID = -1;
            return newEntry;
        }

        public IDefaultParameterListEntry CreateParameterEntry(IKEBDeviceParameter aldarioParameter, string comment = "")
        {
            // Address, device reference, subindex, set code and CANopen mode come from the device
            // parameter. Its current Value becomes the stored offline value, and the access mode
            // is stored as an int.
            return new ViewModel.DefaultParameterListEntry(
                new DefaultListParameterStorageItem()
                {
                    Address = aldarioParameter.XML_Parameter.Address,
                    DeviceReference = aldarioParameter.DeviceReference,
                    SubIndex = aldarioParameter.SubIndex,
                    SetCode = aldarioParameter.SetCode,
                    UseCANopenMode = aldarioParameter.UseCANopenMode,
                    ReadWriteFlags = (int)getDefaultAccessMode(aldarioParameter.XML_Parameter),
                    OfflineValue = aldarioParameter.Value,
                    Comment = comment
                });
        }

        /// <summary>
        /// The flags are checked in a fixed precedence: write-only, then write-always, then
        /// read-only-for-up/download, and Default when none is set. For example, a parameter
        /// flagged both write-always and read-only-for-up/download is stored as WriteAlways.
        /// </summary>
        private ParameterAccessModes getDefaultAccessMode(IXML_ParameterBaseViewModel xmlParameter)
        {
            if (xmlParameter.IsWriteOnly)
            {
                return ParameterAccessModes.WriteOnly;
            }

            if (xmlParameter.IsWriteAlways)
            {
                return ParameterAccessModes.WriteAlways;
            }

            if (xmlParameter.IsReadOnlyForUpDownload)
            {
                return ParameterAccessModes.ReadOnlyForUpDownload;
            }

            return ParameterAccessModes.Default;
        }
    }
}
