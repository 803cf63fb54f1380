using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
	public class ObsoleteWrapperImpl
	{
		private readonly ObsoleteAttribute _attr;

		internal ObsoleteWrapperImpl(ObsoleteAttribute attr)
		{
			_attr = attr;
		}

		/// <summary>
		/// Negative orders place Message and IsError before properties with the default order.
		/// </summary>
		[JsonProperty(Order = -10)]
		public string Message => _attr.Message;
		[JsonProperty(Order = -5, DefaultValueHandling = DefaultValueHandling.Ignore)]
		[DefaultValue(false)]
		public bool IsError => _attr.IsError;
	}
}
