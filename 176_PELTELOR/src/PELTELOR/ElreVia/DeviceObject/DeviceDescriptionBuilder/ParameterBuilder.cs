/*
 * Builds a Parameter element with ParameterId and type attributes and an Attributes child that
 * holds the parameter's flags. It also adds either a locked default value node or an empty Default
 * child, plus a Name string reference. Description, unit, filter and custom type are delegated to
 * helper objects that receive this builder. Each attribute setter first asks GetAttribute whether
 * the attribute already exists and throws ApplicationException if so, so every attribute can be
 * set at most once per parameter. Enum arguments are mapped to fixed strings before they are
 * stored.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ParameterBuilder 
		: BuilderBase
		, IBuilderParameter8
		, IBuilderParameter7
		, IBuilderParameter6
		, IBuilderParameter5
		, IBuilderParameter4
		, IBuilderParameter3
		, IBuilderParameter2
		, IBuilderParameter
		, IBuilderAddCustomType
		, IBuilderSetDescription
		, IBuilderSetUnit
		, IBuilderSetFilter
	{
		/// <summary>
		/// This array of child element names is passed to BuilderBase along with the context. It is
		/// filled once by the static constructor, before any instance exists.
		/// </summary>
		private static string[] s_childNames;

		private SetFilterHelper _setFilterHelper;
		private SetUnitHelper _setUnitHelper;
		private SetDescriptionHelper _setDescriptionHelper;
		private CustomTypeHelper _customTypeHelper;
		private NodeBuilder _xmlAttributes;

		static ParameterBuilder()
		{
			s_childNames = new string[] { "Name", "Unit", "Description", "FilterFlags", "Custom" };
		}

		/// <summary>
		/// The order matters. The Attributes child is created before the default value, which comes
		/// before the Name insertion, and the helpers are created last, once the element tree
		/// exists.
		/// </summary>
		public ParameterBuilder(BuilderContext context, int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
			: base(context, s_childNames)
		{
			_xmlElement = new NodeBuilder("Parameter");
			_xmlElement.AddStringAttribute("ParameterId", nParameterId.ToString());
			// The context first normalizes the type name and then checks it. The syntax check
			// therefore applies to exactly the string that is written to the type attribute.
			stType = _context.MakeTypeName(stType);
            if (!_context.IsTypeSyntaxOk(stType))
            {
                throw new System.ApplicationException("stType is not a correct Type");
            }

			_xmlElement.AddStringAttribute("type", stType);

			// All SetAttribute… methods and the other flag setters write onto this child node, not
			// onto the Parameter element itself.
			_xmlAttributes = _xmlElement.AppendChild("Attributes");
			if (defaultValueType != null)
			{
				// The value type must actually be a ValueTypeBuilder, otherwise the cast throws
				// InvalidCastException. The builder is locked only after its node has been
				// appended.
				ValueTypeBuilder typeBuilder = (ValueTypeBuilder)defaultValueType;
				_xmlElement.AppendChild(typeBuilder.Value);
				typeBuilder.SetLock();
			}
			else {
				// With no default value type, an empty Default child still keeps a Default element
				// in the output.
				_xmlElement.AppendChild("Default");
			}

			// The Name string reference is built by BuilderBase and placed through InsertChild
			// rather than appended directly.
			NodeBuilder nameNode = this.AddStringRef(null, "Name", name);
			this.InsertChild(nameNode);


			_setFilterHelper = new SetFilterHelper(this);
			_setUnitHelper = new SetUnitHelper(this);
			_setDescriptionHelper = new SetDescriptionHelper(this);
			_customTypeHelper = new CustomTypeHelper(this);
		}

		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

		public void SetAttributeDownload(bool bDownload)
		{
			// Like every setter below, a second call throws ApplicationException because
			// GetAttribute already returns the stored value. For example,
			// SetAttributeDownload(true) followed by SetAttributeDownload(false) throws on the
			// second call.
			string stAttr = _xmlAttributes.GetAttribute("download");
			if (stAttr != null)
			{
			    	throw new System.ApplicationException("Only one download Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("download", bDownload);
		}

		public void SetAttributeFunctional(bool bFunctional)
		{
			string stAttr = _xmlAttributes.GetAttribute("functional");
			if (stAttr != null)
			{
				throw new System.ApplicationException("Only one functional Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("functional", bFunctional);
			
		}

		public void SetAttributeOnlineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight onlineAccess)
		{
			string stAttr = _xmlAttributes.GetAttribute("onlineaccess");
			if (stAttr != null)
			{
			    	throw new System.ApplicationException("Only one onlineaccess Attribute per Parameter is allowed");
			}

			// Starting at "readwrite" means any AccessRight value not listed below is stored as
			// "readwrite".
			string stAccess = "readwrite";
			switch (onlineAccess)
			{
				case AccessRight.ReadWrite:
					stAccess = "readwrite";
					break;
				case AccessRight.Read:
					stAccess = "read";
					break;
				case AccessRight.Write:
					stAccess = "write";
					break;
				case AccessRight.None:
					stAccess = "none";
					break;
			}
			_xmlAttributes.AddStringAttribute("onlineaccess", stAccess);
		}

		public void SetAttributeOfflineAccess(PELTELOR.ElreVia.DeviceObject.AccessRight offlineAccess)
		{
			string stAttr = _xmlAttributes.GetAttribute("offlineaccess");
			if (stAttr != null)
			{
				throw new System.ApplicationException("Only one offlineaccess Attribute per Parameter is allowed");
			}

			string stAccess = "readwrite";
			switch (offlineAccess)
			{
				case AccessRight.ReadWrite:
					stAccess = "readwrite";
					break;
				case AccessRight.Read:
					stAccess = "read";
					break;
				case AccessRight.Write:
					stAccess = "write";
					break;
				case AccessRight.None:
					stAccess = "none";
					break;
			}
			_xmlAttributes.AddStringAttribute("offlineaccess", stAccess);
		}

		public void AddCustomType(System.Xml.XmlElement xmlCustomType)
		{
			_customTypeHelper.AddCustomType(xmlCustomType);
		}

		public void AddCustomType(string stCustomType)
		{
			_customTypeHelper.AddCustomType(stCustomType);
		}

		public void SetAttributeChannel(PELTELOR.ElreVia.DeviceObject.ChannelType channelType)
		{
			string stAttr = _xmlAttributes.GetAttribute("channel");
			if (stAttr != null)
			{
			    	throw new System.ApplicationException("Only one channel Attribute per Parameter is allowed");
			}

			// Any ChannelType value not listed falls back to "none".
			string stChType = "none";
			switch (channelType)
			{
				case ChannelType.IsInput:
					stChType = "input";
					break;
				case ChannelType.IsOutput:
					stChType = "output";
					break;
				case ChannelType.IsOutputReadOnly:
					stChType = "output_readonly";
					break;
				case ChannelType.IsNoChannel:
					stChType = "none";
					break;
			}
			_xmlAttributes.AddStringAttribute("channel", stChType);
		}

		public void SetAttributeDiag(PELTELOR.ElreVia.DeviceObject.DiagType diagType)
		{
			// SetAttributeDiag writes the same channel attribute as SetAttributeChannel. Only one
			// of the two can be called per parameter, and whichever comes second throws.
			string stAttr = _xmlAttributes.GetAttribute("channel");
			if (stAttr != null)
			{
			    	throw new System.ApplicationException("Only one channel Attribute per Parameter is allowed");
			}

			string stChType = "none";
			switch (diagType)
			{
				case DiagType.IsDiag:
					stChType = "diag";
					break;
				case DiagType.IsDiagAck:
					stChType = "diagack";
					break;
				case DiagType.IsNoDiag:
					stChType = "none";
					break;
			}
			_xmlAttributes.AddStringAttribute("channel", stChType);
		}

		public void SetAttributeCreateDownloadStructure(bool bCreateDownloadStructure)
		{
			string stAttr = _xmlAttributes.GetAttribute("createDownloadStructure");
			if (stAttr != null)
			{
			    	throw new System.ApplicationException("Only one createDownloadStructure Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("createDownloadStructure", bCreateDownloadStructure);
		}

		public void SetUnit(IBuilderStringRef unit)
		{
			_setUnitHelper.SetUnit(unit);
		}

		public void SetFilter(string stFilterList)
		{
			_setFilterHelper.SetFilter(stFilterList);
		}

		public void SetCreateInHostConnector(bool bCreateInHostConnector)
		{
			string stAttributes = _xmlAttributes.GetAttribute("createInHostConnector");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one createInHostConnector Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("createInHostConnector", bCreateInHostConnector);
		}

		public void SetCreateInChildConnector(bool bCreateInChildConnector)
		{
			string stAttributes = _xmlAttributes.GetAttribute("createInChildConnector");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one createInChildConnector Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("createInChildConnector", bCreateInChildConnector);
		}

		public void SetOnlineParameter(bool bOnlineParameter)
		{
			string stAttributes = _xmlAttributes.GetAttribute("onlineparameter");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one onlineparameter Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("onlineparameter", bOnlineParameter);
		}

		public void SetNoManualAddress(bool bNoManualAddress)
		{
			string stAttributes = _xmlAttributes.GetAttribute("noManualAddress");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one noManualAddress Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("noManualAddress", bNoManualAddress);
		}

		public void SetLogicalParameter(bool bLogicalParameter)
		{
			string stAttributes = _xmlAttributes.GetAttribute("logicalParameter");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one logicalParameter Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("logicalParameter", bLogicalParameter);
		}

		public void SetMapOnlyNew(bool bMapOnlyNew)
		{
			string stAttributes = _xmlAttributes.GetAttribute("mapOnlyNew");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one mapOnlyNew Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("mapOnlyNew", bMapOnlyNew);
		}

		public void SetMapSize(UInt64 ulMapSize)
		{
			string stAttributes = _xmlAttributes.GetAttribute("mapSize");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one mapSize Attribute per Parameter is allowed");
			}

			// The value is written as a decimal string; for example, 4096 becomes "4096".
			_xmlAttributes.AddStringAttribute("mapSize", ulMapSize.ToString());
		}

		public void SetMapOffset(UInt64 ulMapOffset)
		{
			string stAttributes = _xmlAttributes.GetAttribute("mapOffset");
			if (stAttributes != null)
			{
			    	throw new System.ApplicationException("Only one mapOffset Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddStringAttribute("mapOffset", ulMapOffset.ToString());
		}

		public void SetOnlineChangeEnabled(bool bEnabled)
		{
			string stAttribute = _xmlAttributes.GetAttribute("OnlineChangeEnabled");
			if (stAttribute != null)
			{
				throw new System.ApplicationException("Only one OnlineChangeEnabled Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("OnlineChangeEnabled", bEnabled);
		}
		public void SetTraceSystemRecord(bool bEnabled)
		{
			string stAttribute = _xmlAttributes.GetAttribute("TraceSystemRecord");
			if (stAttribute != null)
			{
				throw new System.ApplicationException("Only one TraceSystemRecord Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("TraceSystemRecord", bEnabled);
		}

		public void SetConstantValue(bool bEnabled)
		{
			string stAttribute = _xmlAttributes.GetAttribute("constantValue");
			if (stAttribute != null)
			{
				throw new System.ApplicationException("Only one constantValue Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddBoolAttribute("constantValue", bEnabled);
		}

		public void SetDriverSpecific(string stDriverSpecific)
		{
			string stAttribute = _xmlAttributes.GetAttribute("driverSpecific");
			if (stAttribute != null)
			{
				throw new System.ApplicationException("Only one driverSpecific Attribute per Parameter is allowed");
			}

			_xmlAttributes.AddStringAttribute("driverSpecific", stDriverSpecific);
		}

		public void SetOnlineHelpUrl(string stUrl)
		{
			string stAttribute = _xmlAttributes.GetAttribute("onlineHelpUrl");
			if (stAttribute != null) {
				throw new System.ApplicationException("Only one onlineHelpUrl Attribute per Parameter is allowed");
			}
			_xmlAttributes.AddStringAttribute("onlineHelpUrl", stUrl);
		}
		public void SetAlwaysMapping(bool bAlwaysMapping)
		{
			string stAttribute = _xmlAttributes.GetAttribute("alwaysmapping");
			if (stAttribute != null)
				throw new System.ApplicationException("Only one alwaysmapping Attribute per Parameter is allowed");

			_xmlAttributes.AddBoolAttribute("alwaysmapping", bAlwaysMapping);
		}

		public void SetAlwaysMappingMode(PELTELOR.ElreVia.DeviceObject.AlwaysMappingMode mode)
		{
			string stAttribute = _xmlAttributes.GetAttribute("alwaysmappingMode");
			if (stAttribute != null) {
				throw new System.ApplicationException("Only one alwaysmappingMode Attribute per Parameter is allowed");
			}

			// Any AlwaysMappingMode value not listed is stored as an empty attribute value.
			string stAlwaysMappingMode = string.Empty;
			switch (mode) {
				case AlwaysMappingMode.OnlyIfUnused:
					stAlwaysMappingMode = "OnlyIfUnused";
					break;
				case AlwaysMappingMode.AlwaysInBusCycle:
					stAlwaysMappingMode = "AlwaysInBusCycle";
					break;
			}
			
			_xmlAttributes.AddStringAttribute("alwaysmappingMode", stAlwaysMappingMode);
		}

		public void SetInstanceVariable(string stVariable)
		{
			string stAttribute = _xmlAttributes.GetAttribute("instanceVariable");
			if (stAttribute != null)
				throw new System.ApplicationException("Only one instanceVariable Attribute per Parameter is allowed");

			// The variable name is stored exactly as passed in, without any syntax check like the
			// one applied to the type name in the constructor.
			_xmlAttributes.AddStringAttribute("instanceVariable", stVariable);
		}
	}
}
