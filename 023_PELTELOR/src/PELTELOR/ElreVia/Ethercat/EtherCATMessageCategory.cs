using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Infrastructure component which defines a category for EtherCAT messages.
	/// </summary>
	[TypeGuid("{F7055C0F-8545-4b4b-90E1-D2BC6EC9DF47}")]
	public class EtherCATMessageCategory : IMessageCategory
	{
		/// <summary>
		/// Singleton instance.
		/// </summary>
        private static EtherCATMessageCategory s_instance;

        /// <summary>
        /// Created on first read; every later read returns that same stored object.
        /// </summary>
        public static EtherCATMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new EtherCATMessageCategory();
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
            // Fixed caption, the same for every instance and every message.
            get { return "EtherCAT"; }
        }

		/// <summary>
		/// Gets the icon of the message category.
		/// </summary>
		/// <value>The icon.</value>
        public Icon Icon
        {
            // No icon is supplied, so callers always receive null for this category.
            get { return null; }
        }
        #endregion
	}
}
