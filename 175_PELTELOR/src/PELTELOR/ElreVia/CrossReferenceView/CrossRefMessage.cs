/*
 * Supplies a message category for cross-reference output and a message type that carries only a
 * text. CrossRefMessageCategory hands out one shared instance. A CrossRefMessage names no project,
 * object or source position, so it points nowhere in the code.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Singleton class which represents the cross reference message category
	/// </summary>
    [TypeGuid("{DB15110A-84B2-413B-95B1-EC4B2A969539}")]
    public class CrossRefMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public string Text
		{
			get { return Strings.CrossReferences; }
		}

		#endregion

		/// <summary>
		/// Created on the first read of Instance and reused after that.
		/// </summary>
		private static CrossRefMessageCategory _singelton;
		/// <summary>
		/// Singleton class, so this is the only instance
		/// </summary>
		public static CrossRefMessageCategory Instance
		{
			get
			{
				if(_singelton == null)
				{
					_singelton = new CrossRefMessageCategory();
				}
				return _singelton;
			}
		}
	}

	public class CrossRefMessage : IMessage
	{
		private string _text;
		public CrossRefMessage(string text)
		{
			_text = text;
		}
		#region IMessage Members

		/// <summary>
		/// The -1 handle and Guid.Empty below mark a message that belongs to no project object.
		/// </summary>
		public int ProjectHandle
		{
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public long Position
		{
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get { return _text; }
		}

		public Severity Severity
		{
			get { return Severity.Text; }
		}

		#endregion
	}
}
