using System;
using System.Collections.Generic;
using System.Drawing;


namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// InputAssistent-Item for Labels.
	/// </summary>
	/// <remarks>
	/// <b>Literal</b> STRING_LITERAL | PrimitiveDataType<br/>
	/// STRING_LITERAL:	'string'<br/>
	/// integerValue:	digits | '#' binaryWord | '#' octalWord | '#' decimalWord | '#' hexadecimalWord<br/>
	/// binaryWord:		[01][01_]*<br/>
	/// octalWord:		[0-7][0-7_]*<br/>
	/// decimalWord:	[0-9][0-9_]*<br/>
	/// hexadecimalWord:[0-9A-Fa-f][0-9A-Fa-f_]*
	/// </remarks>
	internal class LabelInputAssistantItem : IInputAssistantItem2
	{
		#region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stLabel">The name of the label as string.</param>
		public LabelInputAssistantItem( String stLabel )
		{
			// The label text is the name and the dictionary key, so it must not be null.
			if( stLabel == null )
			{
				throw new System.ArgumentNullException("stSymbol");
			}
			
			_stLabel = stLabel;
		}
		#endregion // #region Initialization

		#region Members

		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(LabelInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.JumpSmall.ico" );
		private String _stLabel;
		private static string s_stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Label");
		
		#endregion // #region Members

		#region Properties

		public bool Selectable
		{
			get		  { return true; }
		    set       { }
		}

        public string HtmlDocumentation
        {
            get { return null; }
        }

		/// <summary>
		/// Labels have no children.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
    		return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the name of the label as a string.
		/// </summary>
		public String Name
		{
			get { return _stLabel; }
		}

		public string QualifiedName
		{
			get { return _stLabel; }
		}

		/// <summary>
		/// Returns always "Label" as a string.
		/// </summary>
		public String Type
		{
			// This is a localized string shared by all labels.
			get { return s_stType; }
		}
		
		/// <summary>
		/// Returns the specific <see cref="Icon"></see> for the <see cref="ILabel">symbol</see>.
		/// </summary>
		public Icon Icon
		{
			get { return s_icon; }
		}

		#endregion // #region Properties

		#region Methods

		/// <summary>
		/// Compares the 'user-accesspath' (<see cref="stAccessPath"/>) with the name of this label-item.
		/// </summary>
		/// <param name="stAccessPath">The string of the 'user-accesspath'.</param>
		/// <param name="items">The <see cref="Dictionary"/> if <see cref="IInputAssistantItem"/>s to be filled with the appropiate items.</param>
		public void AddIntelliSenseItems(String stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			// Labels are only offered for an empty path or ".", never after a dot-qualified
			// prefix. An existing entry with the same key wins.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(this.Name))
				{
					items[Name] = this;
				}
			}
		}

		/// <summary>
		/// Returns the comment of the <see cref="ILabel"></see> which is always an empty string for labels.
		/// </summary>
		public String Comment
		{
			get { return String.Empty; }
		}
		#endregion // #region Methods
	}
}
