/*
 * Picks a concrete device description converter for an input stream and forwards every later call
 * to it. The constructor fills two static maps once per process: one from file extensions to
 * converter type guids and one from XML element names to converter type guids. Each map starts
 * with fixed entries and is then extended by the converters the environment reports. Import first
 * matches the extension of the stream name; when that match points back at this class, it probes
 * the XML for a known element name or text value. The chosen converter stays in _converter, so
 * DeviceDescriptionCount, GetDeviceDescription, Messages and CleanUp must follow an Import on the
 * same instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Persistence;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary> Converter that takes description files and extracts
	/// some of these description files into the device repository. </summary>
	[TypeGuid("{4E7AFD9F-3DE8-4B38-B484-35762D0CCB97}")]
	public class AllDeviceDescriptionConverter : IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages, IFileDescriptionConverter
	{
		#region internal static
		/// <summary>
		/// Static and shared by every instance. Keys are extensions with their leading dot, and
		/// Import matches them as prefixes of the lower-cased extension.
		/// </summary>
		internal static LDictionary<string, Guid> _liFileConverters = new LDictionary<string, Guid>();
		/// <summary>
		/// Also static. Keys are XML element names or text values, so several names, such as the
		/// two EtherCAT ones, can lead to the same converter.
		/// </summary>
		internal static LDictionary<string, Guid> _liXmlConverters = new LDictionary<string, Guid>();
		#endregion

		#region private
		/// <summary>
		/// Set by each Import and null after a failed lookup; every forwarding member returns a
		/// neutral value while it is null.
		/// </summary>
		IDeviceDescriptionConverter _converter;
		/// <summary>
		/// Holds only this wrapper's own errors. Messages hides this list once a converter that
		/// reports its own messages is active.
		/// </summary>
		List<ConverterMessage> _liMessages = new List<ConverterMessage>();
		#endregion

		/// <summary>
		/// The Count checks make each fill run only for the first instance. Entries from the
		/// environment are written after the fixed ones, so a converter that claims the same root
		/// name or extension replaces the built-in mapping.
		/// </summary>
		public AllDeviceDescriptionConverter()
		{
			// fill FileConverters
			if (_liXmlConverters.Count == 0)
			{
				_liXmlConverters["DeviceDescription"] = new Guid("{134D9BB0-6272-43d5-B377-D47899D6A0AB}");
				_liXmlConverters["EtherCATInfo" ] = new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}");
				_liXmlConverters["EtherCATModule"] = new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}");
				_liXmlConverters["Device"] = new Guid("{4847EC7B-9354-4187-A77C-C5E839BC8F38}");
                _liXmlConverters["PROFINET Device Profile"] = new Guid("{32AF40AC-EB08-4906-8A88-550476259782}");
                _liXmlConverters["IODevice"] = new Guid("{59A66A7A-BB9D-404A-A587-63B66DBEC605}");

				foreach (IXmlDescriptionConverter conv in APEnvironment.CreateXmlDescriptionConverters())
				{
					foreach (string stRootProduct in conv.XmlRootElements)
						_liXmlConverters[stRootProduct] = TypeGuidAttribute.FromObject(conv).Guid;
				}
			}
			if (_liFileConverters.Count == 0)
			{
				_liFileConverters[".eds"] = new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}");
				_liFileConverters[".dcf"] = new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}");
				_liFileConverters[".gs"] = new Guid("{C250D992-E487-4b8d-9B38-1CC94C504684}");

				foreach (IFileDescriptionConverter conv in APEnvironment.CreateFileDescriptionConverters())
				{
					foreach (string stExtension in conv.FileExtensions)
						_liFileConverters[stExtension] = TypeGuidAttribute.FromObject(conv).Guid;
				}
			}
		}

		#region IDeviceDescriptionConverter Members

		public bool Import(System.IO.Stream stream, string stStreamName)
		{
			return Import(stream, stStreamName, null);
		}

		#endregion

		#region IDeviceDescriptionConverter2 Members

		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
			Guid id = Guid.Empty;		
			// Path.GetExtension yields only the last extension, for example ".xml" for
			// "a.devdesc.xml", and the result is lower-cased before comparison.
			string ext = Path.GetExtension(stStreamName).ToLowerInvariant();
			foreach (KeyValuePair<string, Guid> p in _liFileConverters)
			{
				// This is a prefix test, so ".gsd" or ".gsdml" is matched by the ".gs" key. The
				// first matching entry in enumeration order wins.
				if (ext.StartsWith(p.Key))
				{
					id = p.Value;
					break;
				}
			}

			// search the xml root element name
			if (id == TypeGuidAttribute.FromObject(this).Guid)
			{
				// Reached only when the extension maps to this class's own type guid. That happens
				// when this class is among the environment's file converters, because
				// FileExtensions reports ".xml".
				id = Guid.Empty;
				XmlTextReader reader = new XmlTextReader(stream);
				reader.XmlResolver = null;
				reader.Read();
				// Walks nodes depth-first from the start. Declarations, comments and whitespace
				// take the default branch and are skipped, while elements and text are descended
				// into, and the loop stops at the first end element or at the end of input. For a
				// stream with an XML declaration and an EtherCATInfo root, the declaration is
				// skipped and the root element sets id.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							// A failed TryGetValue resets id to Guid.Empty, so the check after the
							// switch breaks only on a hit.
							if (_liXmlConverters.TryGetValue(reader.Name, out id) == false)
								reader.Read();
							break;
						case XmlNodeType.Text:
							// Text content is looked up as well, so a known name that appears as
							// the first text value also selects a converter.
							if (_liXmlConverters.TryGetValue(reader.Value, out id) == false)
								reader.Read();	
							break;
						default:
							reader.Skip();
							break;
					}
					if (Guid.Empty != id)
						break;
				}
				
			}
			// converter created now always stays until CleanUp()
			if (id != Guid.Empty)
			{
				_converter = APEnvironment.CreateDeviceDescriptionConverter(id);
				// The probe may have read part of the stream, so it is rewound to 0 before the
				// converter reads it; a stream that cannot seek throws here.
				stream.Position = 0;
				// The handler overload is used only when a handler is given and the converter
				// supports that overload; otherwise notifications are dropped.
				if (_converter is IDeviceDescriptionConverter2 && handler != null)
					return (_converter as IDeviceDescriptionConverter2).Import(stream, stStreamName, handler);
				else
				return _converter.Import(stream, stStreamName);
			}
			
			// No converter matched. The error is queued in _liMessages, which Messages returns
			// because _converter is now null.
			_converter = null;
			_liMessages.Add(new ConverterMessage(
					DeviceDescriptionMessageSeverity.Error,
					Strings.ErrorUnknownFile,
					string.Empty));
			return false;
		}

		/// <summary>
		/// _converter is not reset here, and a converter without IDeviceDescriptionConverter2 gets
		/// no call at all.
		/// </summary>
		public void CleanUp()
		{
			// here we clean up the converter that has been created by Import()
			if (_converter != null && _converter is IDeviceDescriptionConverter2)
				(_converter as IDeviceDescriptionConverter2).CleanUp();
		}

		public int DeviceDescriptionCount
		{
			get 
			{ 
				if (_converter != null)
					return _converter.DeviceDescriptionCount;
				return 0;
			}
		}

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (_converter != null)
				return _converter.GetDeviceDescription(nIndex, stream);
			return string.Empty;
		}

		#endregion
		#region IDeviceDescriptionConverterMessages Members

		/// <summary>
		/// Returns the active converter's list when it has one, otherwise this wrapper's list; the
		/// unknown-file error reaches the caller this way.
		/// </summary>
		public List<ConverterMessage> Messages
		{
			get 
			{ 
				if (_converter is IDeviceDescriptionConverterMessages)
					return ((IDeviceDescriptionConverterMessages)_converter).Messages;
				return _liMessages;
			}
		}

		#endregion
		#region IFileDescriptionConverter Members

		public string[] FileExtensions
		{
			get { return new string[] {".xml"}; }
		}
		#endregion
	}

	/// <summary>
	/// This is a file converter factory which converts 
	/// a file based on its extension.
	/// </summary>
	[TypeGuid("{C633F245-876F-45E8-AAB4-3FBD994C08B8}")]
	public class AllDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		/// <summary>
		/// Starts from "*.xml" and appends the second filter field of every other factory. Patterns
		/// containing "xml" are skipped, and so are patterns already present as a substring of the
		/// list. A factory filter "EDS files|*.eds" turns the list into "*.xml;*.eds". Only the
		/// first description and pattern pair of each factory is looked at.
		/// </summary>
		private static string CalculateFileFilter()
		{
			string stXmlExtensions = ALLXMLDEV;
			foreach (IDeviceDescriptionConverterFactory f in APEnvironment.CreateDeviceDescriptionConverterFactories())
			{
				// prevent possible endless recursion
				if (f is AllDeviceDescriptionConverterFactory)
					continue;
				string[] filter = f.FileFilter.Split('|');
				if (filter.Length >= 2 && filter[1].ToLowerInvariant().Contains(XMLFILEEXTENSION) == false)
				{
					if (stXmlExtensions.Contains(filter[1]) == false)
					{
						// don't take duplicate extensions
						stXmlExtensions += ";" + filter[1];
					}
				}
			}
			// The joined pattern list fills both placeholders of the localized filter format.
			return string.Format(Strings.AllDeviceDescriptionConverter_Filter, stXmlExtensions, stXmlExtensions);
		}

		#region IDeviceDescriptionConverterFactory Members

		public string Name
		{
			get { return Strings.AllDeviceDescriptionConverter_Name; }
		}

		public IDeviceDescriptionConverter Create()
		{
			return new AllDeviceDescriptionConverter();
		}

		/// <summary>
		/// Computed on the first FileFilter access of each factory instance, so the other factories
		/// are enumerated only once per instance.
		/// </summary>
		private Lazy<string> _filter = new Lazy<string>(CalculateFileFilter);

		public string FileFilter
		{
			get
			{
				return _filter.Value;
			}
		}

		#endregion

		private const string ALLXMLDEV = "*.xml";
		public static readonly string XMLFILEEXTENSION = "xml";
	}
}
