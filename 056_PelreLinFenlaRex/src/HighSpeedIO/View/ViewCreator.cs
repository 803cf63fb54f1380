/*
 * Creates editor page views by reflection from the page class type that the configuration parser
 * maps to a page identifier. Create checks the config, parser, identifier and type in turn, and
 * returns null at the first one missing. CreateObject then invokes the page's public constructor
 * chosen by parameter count. The base class passes only the high-speed I/O config. HsioViewCreator
 * adds a connector context and an event messenger, and DioViewCreator adds a digital I/O config.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    public class ViewCreator
    {
        protected IHighSpeedIOConfig _hsioConfig;
        /// <summary>
        /// Limits the constructor search to public instance constructors.
        /// </summary>
        internal BindingFlags BINDING_FLAGS = BindingFlags.Public | BindingFlags.Instance;

        public ViewCreator(IHighSpeedIOConfig hsioConfig)
        {
            _hsioConfig = hsioConfig;
        }

        public UserControl Create(string pageIdentifier)
        {
            if (_hsioConfig == null)
            {
                return null;
            }

            IConfigurationParser configParser = _hsioConfig.ConfigParser;
            if (configParser == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(pageIdentifier))
            {
                return null;
            }

            Type type = configParser.GetEditorPageClassType(pageIdentifier);
            if (type == null)
            {
                return null;
            }

            return CreateObject(pageIdentifier, type);
        }

        protected virtual UserControl CreateObject(string pageIdentifier, Type classType)
        {
            try
            {
                // Single throws if no public constructor has exactly one parameter, or if more
                // than one does. Only the count is checked, so a parameter of another type makes
                // Invoke throw instead. Both cases land in the catch and give null. A created
                // object that is not a WPF UserControl also gives null through the as cast.
                ConstructorInfo ctor = classType.GetTypeInfo().GetConstructors(BINDING_FLAGS).Single(x => x.GetParameters().Count() == 1);
                object[] parameters = new object[] { _hsioConfig };

                return ctor.Invoke(parameters) as UserControl;
            }
            catch (Exception)
            {
                // object constructor and/or parameters does not exist or is wrong (no compatible constructor)
                // Just ignore: Do not create view
            }

            return null;
        }
    }


    public class HsioViewCreator : ViewCreator
    {
        private readonly IConnectorContext _connectorContext;
        private readonly IEventMessenger _eventMessenger;

        public HsioViewCreator(IHighSpeedIOConfig hsioConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger) : base(hsioConfig)
        {
            _connectorContext = connectorContext;
            _eventMessenger = eventMessenger;
        }

        protected override UserControl CreateObject(string pageIdentifier, Type classType)
        {
            try
            {
                // Arguments are positional, so the page constructor must take config, connector
                // context and event messenger in this order. As in the base class, zero or several
                // three-parameter constructors give null.
                ConstructorInfo ctor = classType.GetTypeInfo().GetConstructors(BINDING_FLAGS).Single(x => x.GetParameters().Count() == 3);
                object[] parameters = new object[] { _hsioConfig, _connectorContext, _eventMessenger };

                return ctor.Invoke(parameters) as UserControl;
            }
            catch (Exception)
            {
                // object constructor and/or parameters does not exist or is wrong (no compatible constructor)
                // Just ignore: Do not create view
            }

            return null;
        }
    }

    public class DioViewCreator : ViewCreator
    {
        protected IDigitalIOConfig _dioConfig;

        public DioViewCreator(IHighSpeedIOConfig hsioConfig, IDigitalIOConfig dioConfig) : base(hsioConfig)
        {
            _dioConfig = dioConfig;
        }

        protected override UserControl CreateObject(string pageIdentifier, Type classType)
        {
            try
            {
                // The page constructor must take the high-speed I/O config first and the digital
                // I/O config second.
                ConstructorInfo ctor = classType.GetTypeInfo().GetConstructors(BINDING_FLAGS).Single(x => x.GetParameters().Count() == 2);
                object[] parameters = new object[] { _hsioConfig, _dioConfig };

                return ctor.Invoke(parameters) as UserControl;
            }
            catch (Exception)
            {
                // object constructor and/or parameters does not exist or is wrong (no compatible constructor)
                // Just ignore: Do not create view
            }

            return null;
        }
    }
}
