/*
 * Builds high-speed I/O configuration objects and the digital I/O configurations that go with them
 * for a device. Each CreateHighSpeedIOConfig variant follows the same sequence: create the config
 * for the device, wrap the editor in a connector context when one is given, build a parser bound
 * to the device and that context, then call Initialize on the config with the parser and context
 * before returning it. The subclasses differ only in which config, parser and digital I/O types
 * they pair together. A null device gives null, while a null editor still yields a config whose
 * context is null.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
	[TypeGuid("{9BF5AEBB-7CD3-4E31-BC5B-B3718FDB73A7}")]
	internal class HighSpeedIoCfgFactory : IConfigFactory
	{
		public virtual IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor)
		{
			if (devObj == null)
				return null;

			var hsioCfg = new HighSpeedIoCfg(devObj);

			// The context may be null here; the same instance, null or not, goes to both the
			// parser and Initialize so they share one view of the editor.
			var connectorContext = editor == null ? null : new ConnectorContextBase(editor);

			// Default AX3 parser here.
			var parser = new HsioConfigParser(devObj, connectorContext);

			// Initialize runs only after the parser exists, because the parser is one of its
			// arguments.
			hsioCfg.Initialize(parser, connectorContext);

			return hsioCfg;
		}

		/// <summary>
		/// Without an editor there is no context to build, so null is returned rather than a config
		/// that has no context.
		/// </summary>
		public virtual IDigitalIOConfig CreateDigitalIOConfig(IConnectorEditor editor, IHighSpeedIOConfig hsioCfg)
		{
			if (editor == null)
				return null;

			return new DigitalIoCfg(new ConnectorContextBase(editor), hsioCfg);
		}

		/// <summary>
		/// This overload identifies the digital I/O by Guid instead of an editor, so only the
		/// high-speed config is required to be non-null.
		/// </summary>
		public virtual IDigitalIOConfig CreateDigitalIOConfig(Guid dioGuid, IHighSpeedIOConfig hsioCfg)
		{
			if (hsioCfg == null)
				return null;

			return new DigitalIoCfg(dioGuid, hsioCfg);
		}
	}

	[TypeGuid("{7F30AE85-BFED-416B-9E19-491AA51CEA1E}")]
	internal class HighSpeedIoCfgFactoryEx : HighSpeedIoCfgFactory
	{
		public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor)
		{
			if (devObj == null)
				return null;

			var hsioCfg = new HighSpeedIoCfg(devObj);

			var connectorContext = editor == null ? null : new ConnectorContextBase(editor);

			var parser = new HsioConfigParserEx(devObj, connectorContext);

			hsioCfg.Initialize(parser, connectorContext);

			return hsioCfg;
		}
	}

	[TypeGuid("{7D3F6DB7-CDBC-4465-A835-49DBCE67FF78}")]
	internal class HighSpeedIoCfgFactory3 : HighSpeedIoCfgFactory
	{
		public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor)
		{
			if (devObj == null)
				return null;

			var hsioCfg = new HighSpeedIoCfg(devObj);

			var connectorContext = editor == null ? null : new ConnectorContextBase(editor);

			var parser = new HsioConfigParser3(devObj, connectorContext);

			hsioCfg.Initialize(parser, connectorContext);

			return hsioCfg;
		}
	}

	[TypeGuid("{9A2F5794-07FB-46A8-AEB8-14D7B5505E4C}")]
	internal class HighSpeedIoCfgFactory4 : HighSpeedIoCfgFactory
	{
		public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor)
		{
			if (devObj == null)
				return null;

			HighSpeedIoCfg2 hsioCfg = new HighSpeedIoCfg2(devObj);

			var connectorContext = editor == null ? null : new ConnectorContextBase(editor);

			// This parser also takes the config itself, which is why the config is constructed
			// before the parser and initialized after it.
			var parser = new HsioConfigParser4(devObj, connectorContext, hsioCfg);

			hsioCfg.Initialize(parser, connectorContext);

			return hsioCfg;
		}
	}

	[TypeGuid("{C64FAB80-FFE2-47E0-B958-A60D4737A010}")]
	internal class HighSpeedIoCfgFactory5 : HighSpeedIoCfgFactory
	{
		public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor)
		{
			if (devObj == null)
				return null;

			var hsioCfg = new HighSpeedIoCfg3(devObj);

			var connectorContext = editor == null ? null : new ConnectorContextBase(editor);

			var parser = new HsioConfigParser5(devObj, connectorContext, hsioCfg);

			hsioCfg.Initialize(parser, connectorContext);

			return hsioCfg;
		}

		/// <summary>
		/// Same null rule as the base overload, but it returns DigitalIoCfg3 so that it pairs with
		/// HighSpeedIoCfg3.
		/// </summary>
		public override IDigitalIOConfig CreateDigitalIOConfig(IConnectorEditor editor, IHighSpeedIOConfig hsioCfg)
		{
			if (editor == null)
				return null;

			return new DigitalIoCfg3(new ConnectorContextBase(editor), hsioCfg);
		}

		public override IDigitalIOConfig CreateDigitalIOConfig(Guid dioGuid, IHighSpeedIOConfig hsioCfg)
		{
			if (hsioCfg == null)
				return null;

			return new DigitalIoCfg3(dioGuid, hsioCfg);
		}
	}
}
