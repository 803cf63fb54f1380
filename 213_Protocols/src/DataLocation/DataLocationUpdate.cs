/*
 * Fills in data-location details of device parameters after code generation. Binding types are
 * collected with AddDeviceBindingType. The constructor only hooks the component manager; the
 * code-generation hook is attached once all system instances exist. After that, the guid of each
 * generated application goes to UpdateDataLocations. GetReferences yields one ReferenceHelper per
 * matching parameter, and ReferenceHelper writes sizes, base type and bit offset back into that
 * parameter's sub-elements.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Objects;
using static Protocols.AP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Protocols.DataLocation
{
	[TypeGuid("{6f6e9f69-fe7c-432b-b3c5-38d6e206f7ed}")]
	[SystemInterface("Protocols.DataLocation.IDataLocationUpdate")]
	public partial class DataLocationUpdate : IDataLocationUpdate
	{
		/// <summary>
		/// Binding types given to the DeviceAdapter in GetReferences; they are copied with ToArray
		/// when enumeration starts, so types added later are not seen by that enumeration.
		/// </summary>
		private List<Type> _deviceBindTypes;

		public DataLocationUpdate()
		{
			_deviceBindTypes = new List<Type>();
			ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(OnAllSystemInstancesCreated);
		}

		public void AddDeviceBindingType(Type deviceBindingType)
		{
			_deviceBindTypes.Add(deviceBindingType);
		}

		private void OnAllSystemInstancesCreated(object sender, EventArgs e)
		{
			LanguageModelMgr.AfterGenerateCode += new CompileEventHandler(OnAfterGenerateCode);
		}

		private void OnAfterGenerateCode(object sender, CompileEventArgs e)
		{
			UpdateDataLocations(e.ApplicationGuid);
		}

		private bool HasMappingVariableAccessProvider(PropertyInfo propertyInfo)
		{
			// Inherited attributes count too, because inherit is passed as true.
			return propertyInfo.GetCustomAttributes(typeof(MappingVariableAccessProviderAttribute), true).Any();
		}

		/// <summary>
		/// Runs lazily: the adapter is built and the dictionary filled only as the caller
		/// enumerates, and each new enumeration builds a new adapter.
		/// </summary>
		private IEnumerable<ReferenceHelper> GetReferences(int projectHandle, Dictionary<IMetaObjectStub, DeviceEditor> deviceEditors)
		{
			var accessProvider = new MappingVariableAccessProviderAttribute();

			var deviceAdapter = new DeviceAdapter();
			deviceAdapter.AddDeviceBindType(_deviceBindTypes.ToArray());
			var references = deviceAdapter.GetParametersReferences(projectHandle, HasMappingVariableAccessProvider);

			foreach (var paramRef in references)
			{
				var mos = ObjectMgr.GetMetaObjectStub(paramRef.ProjectHandle, paramRef.ObjectGuid);
				DeviceEditor deviceEditor = null;
				// Editors are cached per stub key in the caller's dictionary, so several
				// parameters of one device share one DeviceEditor; three parameters on one device
				// create one editor and reuse it twice.
				if (!deviceEditors.ContainsKey(mos))
				{
					deviceEditor = new DeviceEditor(mos.ProjectHandle, mos.ObjectGuid);
					deviceEditors[mos] = deviceEditor;
				}
				else
				{
					deviceEditor = deviceEditors[mos];
				}

				var variableName = (string)accessProvider.GetValue(new DeviceEditorWrapper(deviceEditor), (ParameterReference)paramRef);
				yield return new ReferenceHelper(mos, deviceEditor, paramRef, variableName);
			}
		}

		/// <summary>
		/// Wraps one parameter reference and its editor, computing once the sub-element paths that
		/// SetDataLocation writes beneath the reference's own path.
		/// </summary>
		private class ReferenceHelper
		{
			private ParameterReference _paramRef;
			private DeviceEditor _deviceEditor;
			private string _addressSubElement;
			private string _sizeInBitsSubElement;
			private string _totalSizeInBitsSubElement;
			private string _baseTypeSubElement;
			private string _bitOffsetSubElement;

			public ReferenceHelper(IMetaObjectStub mos, DeviceEditor deviceEditor, ParameterReference paramRef, string variableName)
			{
				this.Mos = mos;
				_deviceEditor = deviceEditor;
				_paramRef = paramRef;
				this.VariableName = variableName;

				_addressSubElement = CombineSubElement(paramRef.SubElementPath, "Address");
				_sizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "SizeInBits");
				_totalSizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "TotalSizeInBits");
				_baseTypeSubElement = CombineSubElement(paramRef.SubElementPath, "BaseType");
				_bitOffsetSubElement = CombineSubElement(paramRef.SubElementPath, "BitOffset");
			}

			public IMetaObjectStub Mos { get; private set; }

			public IMetaObject MetaObject => ((GenericEditor)_deviceEditor).GetObjectToRead();

			public string VariableName { get; private set; }

			public void SetDataLocation(int sizeInBits, int totalSizeInBits, TypeClass baseType, int bitOffset)
			{
				// Values are stored as invariant-culture strings so the digits never depend on the
				// user's locale; the base type is stored as its integer value.
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _sizeInBitsSubElement, true] = sizeInBits.ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _totalSizeInBitsSubElement, true] = totalSizeInBits.ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _baseTypeSubElement, true] = ((int)baseType).ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _bitOffsetSubElement, true] = bitOffset.ToString(CultureInfo.InvariantCulture);
			}

			private static string CombineSubElement(string first, string second)
			{
				// Trimming slashes drops the separator when the first path is empty or null, e.g.
				// "" and "Address" give "Address", while "Ch1/Data" gives "Ch1/Data/Address".
				var combinedSubElement = string.Join("/",first, second).Trim('/');
				return combinedSubElement;
			}
		}
	}
}
