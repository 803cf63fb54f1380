/*
 * Wraps a parameter and a connector so that converting either to text gives its visible name, the
 * same string as its VisibleName property. ParamID and ConnectorID pass through the wrapped
 * object's identifier.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;


namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	#region ParameterAdapter

	public class ParameterAdapter
	{
		public ParameterAdapter(IParameter param)
		{ 
			this.param = param;
		}

		public string VisibleName
		{ get { return param.VisibleName; } }

		public override string ToString()
		{
			return VisibleName;
			
		}
		
		public long ParamID
		{
			get { return param.Id; }
		}

		private readonly IParameter param;
	}

	#endregion

	#region ConnectorAdapter

	public class ConnectorAdapter
	{
		public ConnectorAdapter(IConnector con)
		{
			this.con = con;
		}
		
		/// <summary>
		/// Unlike ParameterAdapter, which keeps its parameter private, this adapter hands out the
		/// wrapped connector itself.
		/// </summary>
		public IConnector Connector
		{
			get { return con; }
		}
		
		public override string ToString()
		{
			return con.VisibleInterfaceName; 		
		}
		
		public string VisibleName
		{
			get { return con.VisibleInterfaceName; }
		}
		
		public int ConnectorID
		{
			get { return con.ConnectorId; }
		}
		private readonly IConnector con;
	}

	#endregion
}
