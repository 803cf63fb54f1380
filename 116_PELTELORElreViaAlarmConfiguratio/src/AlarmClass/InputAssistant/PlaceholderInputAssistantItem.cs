/*
 * Represents one placeholder name as a leaf entry in the input assistant and IntelliSense lists,
 * with a fixed placeholder icon, no type, no comment and no child items. The documentation passed
 * in is returned only through Documentation, while HtmlDocumentation returns null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant
{
	/// <summary>
	/// Customizes an input assistant item of the type placeholder
	/// </summary>
	internal sealed class PlaceholderInputAssistantItem : IInputAssistantItem2, IInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		private string _stPlaceholder;
		private string _stDocumentation;

		internal PlaceholderInputAssistantItem(string stPlaceholder, string stHtmlDocumentation)
		{
			_stPlaceholder = stPlaceholder;
			_stDocumentation = stHtmlDocumentation;
		} // PlaceholderInputAssistantItem

		#region IInputAssistantItem Members

		public Icon Icon
		{
			get { return Utils.GetIcon("Placeholder"); }
		}

		public string Name
		{
			get { return _stPlaceholder; }
		}

		public string QualifiedName
		{
			get { return Name; }
		}

		public string Type
		{
			get { return null; }
		}

		public string HtmlDocumentation
		{
			get { return null; }
		}

		public bool Selectable
		{
			get { return true; }
			// Selectable always reads true, and any assigned value is discarded.
			set { }
		}

		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[] { };
		} // GetItems

		#endregion

		public string Comment
		{
			get { return null; }
		}

		/// <summary>
		/// Adds itself under its name only when that name is not yet present, so an earlier entry
		/// with the same name is kept; the access path is not used.
		/// </summary>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (!items.ContainsKey(Name))
			{
				items[Name] = this;
			}
		}

		public string Documentation { get { return _stDocumentation; } }

		public IEnumerable<IDocumentationItem> InputsOutputs { get { return null; } }
	}  // PlaceholderInputAssistantItem
}
