/*
 * Base class for editor view models that wrap a config parser of type T for one connector device.
 * The constructor builds a device object provider from the context's device and editor frame. The
 * parser is created from that provider on first access. Reload refreshes the parser and then lets
 * the subclass copy its values.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using IConnectorContext = PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface.IConnectorContext;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    internal abstract class BaseConfigModel<T> where T : BaseConfigParser {
        private T _configParser;

        protected BaseConfigModel(IConnectorContext connectorContext) {
            this.ConnectorContext = connectorContext;
            // The device is cast to IObject so its meta object can supply the project handle and
            // object guid for the provider.
            var dev = connectorContext.GetDevice(false);
            this.DeviceObjProvider = new ConnectorEditorObjectProvider(
                ((IObject)dev).MetaObject.ProjectHandle,
                ((IObject)dev).MetaObject.ObjectGuid,
                this.ConnectorContext.GetConnectorEditorFrame());
        }

        protected T ConfigParser {
            get {
                if (this._configParser == null) {
                    // T needs a constructor that takes the provider and a string, and an empty
                    // identifier is passed. Creation and LoadConfigData happen only once, on first
                    // access.
                    this._configParser = Activator.CreateInstance(typeof(T),
                        this.DeviceObjProvider,
                        string.Empty) as T;
                    this._configParser.LoadConfigData();
                }
                return this._configParser;
            }
        }

        private IConnectorContext ConnectorContext { get; }
        private ConnectorEditorObjectProvider DeviceObjProvider { get; }
        protected abstract void InitializeData();

        public virtual void Reload() {
            // The parser is reloaded before InitializeData so that the subclass reads current
            // values.
            this.ConfigParser.LoadConfiguration();
            this.InitializeData();
        }

        protected void BuildUpCollection(ICollection<string> collectionItems, IList<EnumerationClass> configItems) {
            // Visible names are appended in config order and the target is never cleared, so a
            // second call adds duplicates.
            foreach (var item in configItems) {
                collectionItems.Add(item.VisibleName);
            }
        }

        protected string GetCollectionSelection(ICollection<string> collectionItems, ICollection<EnumerationClass> configItems, EnumerationComponent<EnumerationClass> configEnum) {
            // Finds the config item whose DDFValue equals the enum's current value. It then
            // returns the display entry with that item's visible name, or null if no entry has it.
            return collectionItems.FirstOrDefault(item =>
                   item.Equals(configItems
                   .FirstOrDefault(sub => sub.DDFValue.Equals(configEnum.Value)).VisibleName));
        }
    }
}
