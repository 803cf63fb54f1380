/*
 * Builds LogicalDevice elements for a device description. AddLogicalDeviceHelper creates a
 * LogicalDeviceBuilder that shares the owning builder's context, passes its node to that builder's
 * InsertChild, and returns it so the caller can fill it in. LogicalDeviceBuilder adds an
 * insertAutoIndex attribute and any number of MatchingLogicalDevice children.
 * MatchingLogicalDeviceBuilder produces each of those children, either from a device reference
 * identification or from a LocalModuleId text child.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class AddLogicalDeviceHelper
		: HelperBase
		, IBuilderAddLogicalDevice
	{
		public AddLogicalDeviceHelper(BuilderBase builder)
			: base(builder)
		{
		}

		/// <summary>
		/// The new node is handed to InsertChild before the caller has set anything on it. The
		/// builder is returned, not the node, so any further setup goes through
		/// IBuilderLogicalDevice.
		/// </summary>
		public IBuilderLogicalDevice AddLogicalDevice()
		{
			LogicalDeviceBuilder logDev = new LogicalDeviceBuilder(_context);
			NodeBuilder logDevValue = logDev.Value;
			_builder.InsertChild(logDevValue);
			return logDev;
		}
	}

	internal class LogicalDeviceBuilder
		: BuilderBase
		, IBuilderLogicalDevice
	{
		public LogicalDeviceBuilder(BuilderContext context)
			: base(context)
		{
			_xmlElement = new NodeBuilder("LogicalDevice");
		}

		/// <summary>
		/// GetAttribute returns non-null once insertAutoIndex exists, so a second call throws
		/// instead of adding the attribute again. For example, calling this with 3 and then with 5
		/// throws on the second call.
		/// </summary>
		public void SetInsertAutoIndex(uint uiInsertAutoIndex)
		{
			string stAutoIndex = _xmlElement.GetAttribute("insertAutoIndex");
			if (stAutoIndex != null)
			{
				throw new System.ApplicationException("Only one insertAutoIndex per logical device is allowed");
			}
			_xmlElement.AddStringAttribute("insertAutoIndex", uiInsertAutoIndex.ToString());
		}
		
		/// <summary>
		/// Each call appends one more MatchingLogicalDevice child after the earlier ones, so
		/// several matches can be listed. Neither overload checks for duplicate entries.
		/// </summary>
		public void AddMatchingLogicalDevice(int nDeviceType, string stDeviceId, string stVersion)
		{
			MatchingLogicalDeviceBuilder matchBuilder = new MatchingLogicalDeviceBuilder(_context, nDeviceType, stDeviceId, stVersion);
			NodeBuilder matchChild = matchBuilder.Value;
			_xmlElement.AppendChild(matchChild);
		}

		public void AddMatchingLogicalDevice(string stModuleId)
		{
			MatchingLogicalDeviceBuilder matchBuilder = new MatchingLogicalDeviceBuilder(_context, stModuleId);
			NodeBuilder matchChild = matchBuilder.Value;
			_xmlElement.AppendChild(matchChild);
		}
	}

	internal class MatchingLogicalDeviceBuilder
		: BuilderBase
	{
		public MatchingLogicalDeviceBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion)
			: base(context)
		{
			_xmlElement = new NodeBuilder("MatchingLogicalDevice");
			DeviceRefIdentificationBuilder deviceId = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
			_xmlElement.AppendChild(deviceId.Value);
		}

		/// <summary>
		/// The module-id form stores the id as the text of a LocalModuleId child instead of
		/// building a device reference identification element.
		/// </summary>
		public MatchingLogicalDeviceBuilder(BuilderContext context, string stModuleId)
			: base(context)
		{
			_xmlElement = new NodeBuilder("MatchingLogicalDevice");
			_xmlElement.AppendChild("LocalModuleId", stModuleId);
		}

	}
}
