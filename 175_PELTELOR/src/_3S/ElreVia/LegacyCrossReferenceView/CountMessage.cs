using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Message containing count of Cross-Refences found for given identifier
	/// </summary>
	public class CountMessage : IMessage
	{
		/// <summary>
		/// Creates instance of this type
		/// </summary>
		/// <param name="nCount">Count of found Cross-References</param>
		/// <param name="stIdentifier">Identifier for which references were found</param>
		public CountMessage(int nCount, string stIdentifier)
		{
            _nCount = nCount;
			_stIdentifier = stIdentifier;
		}

		#region Implementation of IMessage

        /// <summary>
        /// Gets handle of the project or project archive raising this message.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        /// <summary>
        /// Gets guid of the object raising this message.
        /// <br/>Returns <see cref="Guid.Empty"/> if the implementing class does not override this property.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the position (absolute character index) of a message
        /// in the source code of the marked object or area.<br/>
        /// Returns 0 if there is no marked area or object.
        /// </summary>
        public long Position
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the column.
        /// </summary>
        public short PositionOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the length.
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

		/// <summary>
		/// Gets the text of this message.
		/// </summary>
		public string Text
		{
			get
			{
				// The localized format receives the count as the first argument and the identifier
				// as the second.
				string stTextFormat = CrossReferenceView.I18N("CrossRefsFound");
				return String.Format(stTextFormat, _nCount, _stIdentifier);
			}
		}

		/// <summary>
		///  Severity level of this message.
		/// </summary>
		public Severity Severity
		{
            get { return Severity.Text; }
		}
		#endregion

		// Number of Cross-References found
		private readonly int _nCount;
		// Identifier that was searched
		private string _stIdentifier = string.Empty;
	}
}
