/*
 * Gathers platform services, type information and the active profile through the component model's
 * dependency injection. The constructor asks ComponentModel to fill the attributed properties.
 * APEnvironment creates one instance lazily and reads every property through it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Customizing
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// These are shared single-instance providers, and callers read their Value on each access
        /// instead of keeping the services.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage>
            OptionStorageProvider { get; private set; }

        /// <summary>
        /// These GUID strings must match the TypeGuid of the target types. The HSP5 and ALDARIO
        /// category GUIDs here equal the attributes on those classes.
        /// </summary>
        [InjectSpecificTypeInformation("{7d2665c9-3f4a-4df1-a514-899fb70df440}")]
        public ISpecificTypeInformation PrintCommandTypeInfo { get; private set; }

        [InjectSpecificTypeInformation("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}")]
        public ISpecificTypeInformation Hsp5DeviceCategoryTypeInfo { get; private set; }

        /// <summary>
        /// Hsp5DeviceCategory takes this fieldbus GUID as its parent, and the master and slave
        /// categories take the HSP5 GUID above as theirs, which links the category tree.
        /// </summary>
        [InjectSpecificTypeInformation("{8c798324-0957-4afd-8dd6-8d2d0752322d}")]
        public ISpecificTypeInformation FieldbusDeviceCategoryTypeInfo { get; private set; }

        [InjectSpecificTypeInformation("{5F33F107-7C7E-4F15-9E6C-B743BF18FF66}")]
        public ISpecificTypeInformation ALDARIODeviceCategoryTypeInfo { get; private set; }

        [InjectSpecificTypeInformation("{73c99f4c-2602-4fed-8c77-56e104f2553d}")]
        public ISpecificTypeInformation SecurityScreenStatusFieldTypeInfo { get; private set; }

        /// <summary>
        /// The active profile supplies the name and entries that AboutDialog shows.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        #region IDependencyInjectable Members

        /// <summary>
        /// Nothing needs to be done after injection, so this stays empty.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion
    }
}
