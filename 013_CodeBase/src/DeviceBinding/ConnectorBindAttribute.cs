using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;


namespace CodeBase.DeviceBinding
{
	/// <summary>Determines that an interface name or a module type of an object is bound to a property of type <typeref name="IConnector" />.</summary>
	/// <remarks>
	/// <para>You can define an interface name or a module type, but not both. Module types are evaluated only if you do not define an interface name. LibManager-logical device don't support module types.</para>
	/// <para>If a matching connector cannot be found for an interface name or module type, you get a null-reference.</para>
	/// <para>You may define multiple connector bindings per device bind type. But you may define only one interface name binding. You also may define property settings bindings.</para>
	/// </remarks>
	/// <seealso cref="InterfaceNameBindAttribute" />
	/// <seealso cref="PropertySettingsBindAttribute" />

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public sealed class ConnectorBindAttribute : Attribute
	{
		#region Constructors

		/// <summary>Initializes an instance of <typeref name="ConnectorBindAttribute" /> class that accepts an interface name.</summary>
		/// <param name="interfaceName">The interface name of a connector.</param>
		/// <exception cref="ArgumentNullException"><tt>null</tt> or an empty string is specified as <tt>interfaceName</tt>.</exception>
		public ConnectorBindAttribute(string interfaceName)
		{
			// An empty string is rejected together with null, and both raise
			// ArgumentNullException.
			if (string.IsNullOrEmpty(interfaceName))
			{
				throw new ArgumentNullException(nameof(interfaceName));
			}

			this.InterfaceName = interfaceName;
		}


		/// <summary>Initializes an instance of <typeref name="ConnectorBindAttribute" /> class that accepts an interface name and a connector role.</summary>
		/// <param name="interfaceName">The interface name of a connector.</param>
		/// <param name="connectorRole">The connector's role.</param>
		/// <exception cref="ArgumentNullException"><tt>null</tt> or an empty string is specified as <tt>interfaceName</tt>.</exception>
		public ConnectorBindAttribute(string interfaceName, ConnectorRole connectorRole)
			: this(interfaceName)
		{
			this.ConnectorRole = connectorRole;
		}


		/// <summary>Initializes an instance of <typeref name="ConnectorBindAttribute" /> class that accepts a module type.</summary>
		/// <param name="moduleType">The module type of a connector.</param>
		public ConnectorBindAttribute(int moduleType)
		{
			this.ModuleType = moduleType;
		}


		/// <summary>Initializes an instance of the <typeref name="ConnectorBindAttribute" /> class that accepts a module type and a connector role.</summary>
		/// <param name="moduleType">The module type of a connector.</param>
		/// <param name="connectorRole">The connector's role.</param>
		public ConnectorBindAttribute(int moduleType, ConnectorRole connectorRole)
			: this(moduleType)
		{
			this.ConnectorRole = connectorRole;
		}

		#endregion Constructors

		#region Properties

		/// <summary>Gets the specified interface name.</summary>
		public string InterfaceName { get; private set; }


		/// <summary>Gets the specified module type.</summary>
		public int? ModuleType { get; private set; }


		/// <summary>Gets the specified connector role.</summary>
		public ConnectorRole? ConnectorRole { get; private set; }

		#endregion Properties

		#region Methods

		/// <summary>Determines whether a specified connector matches.</summary>
		/// <param name="connector">The connector that is compared with an interface name or module type, and optionally, with a connector role code.</param>
		/// <returns><tt>true</tt> if it matches, otherwise <tt>false</tt>.</returns>
		public bool IsValidConnector(IConnector connector)
		{
			IConnector result = null;

			// Interface name takes precedence over module type. ModuleType is checked only when
			// the name is empty or differs, and the name constructors never set ModuleType.
			if (!string.IsNullOrEmpty(this.InterfaceName)
				&& this.InterfaceName == connector.Interface)
			{
				result = connector;
			}
			else if (this.ModuleType != null)
			{
				if (ModuleType.Value == connector.ModuleType)
				{
					result = connector;
				}
			}

			if (result != null)
			{
				// A role, when given, is an extra filter that applies after a name or type match.
				// A role mismatch gives false even though the name or type matched.
				if (this.ConnectorRole != null)
				{
					return this.ConnectorRole.Value == connector.ConnectorRole;
				}

				return true;
			}

			return false;
		}


		/// <summary>Enumerates all connectors that have matched.</summary>
		/// <param name="connectorCollection">The contained connectors compared with an interface name or module type, and optionally, with a connector role code.</param>
		/// <returns>An enumerable set of connectors. This set is empty if no connector matches.</returns>
		public IEnumerable<IConnector> FindConnectors(IConnectorCollection connectorCollection)
		{
			// Enumeration is deferred. The collection is read only when the result is iterated.
			foreach (IConnector connector in connectorCollection)
			{
				if (this.IsValidConnector(connector))
				{
					yield return connector;
				}
			}
		}


		/// <summary>Gets the first connector that have matched.</summary>
		/// <param name="connectorCollection">The contained connectors compared with an interface name or module type, and optionally, with a connector role code.</param>
		/// <returns>The first connector. This instance is <tt>null</tt> if no connector matches.</returns>
		/// <remarks>You don't know which is the first match.</remarks>
		public IConnector FindConnector(IConnectorCollection connectorCollection)
		{
			return this.FindConnectors(connectorCollection).FirstOrDefault();
		}

		#endregion Methods
	}
}
