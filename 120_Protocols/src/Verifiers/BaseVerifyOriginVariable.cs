/*
 * Base class for the classes that report where device-binding variables come from. Derived classes
 * override GetOriginVariables, which yields nothing here. Once all system instances are available,
 * the object registers itself with the IStoreOriginVariable system instance. CreateOriginVariable
 * builds each entry. It finds the binding property whose PositionIdAttribute matches the requested
 * position and offset. It then copies the binding's project handle and object GUID into the entry.
 */
namespace Protocols.Verifiers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using PELTELOR.ElreVia.Core.Components;
	using CodeBase.DeviceBinding;
	using CodeObject;

	public class BaseVerifyOriginVariable : ISystemInstanceRequiresInitialization, IVerifyOriginVariable
	{
		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		public virtual IEnumerable<OriginVariable> GetOriginVariables()
		{
			yield break;
		}

		public void OnAllSystemInstancesAvailable()
		{
			this.AttachOriginVariable();
		}

		/// <summary>
		/// The position comes from the matched attribute, plus the binding's Index when it is
		/// IDeviceIndexed: an attribute position of 100 with Index 3 gives 103.
		/// </summary>
		protected static OriginVariable CreateOriginVariable(IDeviceBinding deviceBinding, string variable, long positionId, short? offset = null)
		{
			var indexed = deviceBinding as IDeviceIndexed;
			var property = GetProperty(deviceBinding.GetType(), positionId, offset);
			var positionIdAttribute = property.GetCustomAttributes(typeof(PositionIdAttribute), true).FirstOrDefault() as PositionIdAttribute;

			var hasPositionIdAttribute = positionIdAttribute != null;

			// A missing attribute or a null attribute offset yields 0, so the Value read below
			// always has a value; a missing attribute also gives position -1.
			var offsetNew = hasPositionIdAttribute && positionIdAttribute.Offset != null ? positionIdAttribute.Offset : (short)0;

			var positionIdNew = hasPositionIdAttribute ? positionIdAttribute.Position : -1;

			positionIdNew = indexed != null ? positionIdNew + indexed.Index : positionIdNew;

			return new OriginVariable
			{
				ProjectHandle = deviceBinding.MetaObject.ProjectHandle,
				ObjectGuid = deviceBinding.MetaObject.ObjectGuid,
				VariableName = variable,
				PositionId = positionIdNew,
				PositionOffset = offsetNew.Value,
			};
		}

		/// <summary>
		/// Only the first PositionIdAttribute of each public property is checked, climbing base
		/// types until one matches; returns null when none does.
		/// </summary>
		private static PropertyInfo GetProperty(Type bindingType, long positionId, short? offset)
		{
			do
			{
				foreach (var property in bindingType.GetProperties())
				{
					var attributes = property.GetCustomAttributes(typeof(PositionIdAttribute), true);
					if (attributes.Length > 0)
					{
						var attr = (PositionIdAttribute)attributes[0];
						// The lifted nullable comparison treats two nulls as equal, so a null
						// offset matches only attributes without an offset.
						if (attr.Position == positionId && ((int?)attr.Offset) == offset)
						{
							return property;
						}
					}
				}

				bindingType = bindingType.BaseType;
			}
			while (bindingType != null);

			return null;
		}

		private void AttachOriginVariable()
		{
			var storeOriginVariable = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreOriginVariable>();
			storeOriginVariable.AddVerifyOriginVariables(this);
		}
	}
}
