using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Infrastructure component which describes the message category.
	/// </summary>
	[TypeGuid("{0535F62F-09F0-44FF-9299-ADA1CC0598D3}")]
	public class ESIMessageCategory : IMessageCategory
	{
		/// <summary>
		/// Singleton instance.
		/// </summary>
        private static ESIMessageCategory s_instance;

        /// <summary>
        /// Built on first read; each later read returns the stored object.
        /// </summary>
        public static ESIMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ESIMessageCategory();
                }
                return s_instance;
            }
        }
        #region IMessageCategory Members
		/// <summary>
		/// Gets the caption of the message category.
		/// </summary>
		/// <value>The caption.</value>
        public string Text
        {
            // Fixed caption that never varies by instance or message.
            get { return "ESI File"; }
        }

		/// <summary>
		/// Gets the icon of the message category.
		/// </summary>
		/// <value>The icon.</value>
        public Icon Icon
        {
            // Always null: this category supplies no icon of its own.
            get { return null; }
        }
        #endregion
	}
}
