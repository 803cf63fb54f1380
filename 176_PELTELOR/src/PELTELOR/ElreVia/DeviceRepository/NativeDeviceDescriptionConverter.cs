/*
 * Passes a native device description through unchanged. Import only stores the stream and its
 * name, and GetDeviceDescription later copies the stored stream's remaining bytes into the
 * caller's stream. Import must therefore run first, or the copy has no source stream. Exactly one
 * description is reported, and "DeviceDescription" is the only XML root element claimed.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// This class is used to import native device description files 
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{134D9BB0-6272-43d5-B377-D47899D6A0AB}")]
	public class NativeDeviceDescriptionConverter: PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverter, PELTELOR.ElreVia.DeviceObject.IXmlDescriptionConverter
	{
        #region IDeviceDescriptionConverter Members

        private System.IO.Stream m_stream;
        private string m_stStreamName;

        /// <summary>
        /// Always succeeds; nothing is read or validated here.
        /// </summary>
        public bool Import(System.IO.Stream stream, string stStreamName)
        {
            m_stream = stream;
            m_stStreamName = stStreamName;
            return true;
        }

        public int DeviceDescriptionCount
        {
            get
            {
                return 1; //because all files in the list are self contains stream can contain only one description file 
            }
        }

        public string GetDeviceDescription(int nIndex, System.IO.Stream stream)
        {
            // Only index 0 is accepted because DeviceDescriptionCount is 1.
            if (nIndex != 0)
            {
                throw new System.ArgumentOutOfRangeException("nIndex");
            }
            if (stream == null)
            {
                throw new System.ArgumentNullException("stream");
            }
            // Copies in 4096-byte chunks from the current position until Read returns 0, so a
            // second call finds the source already at its end and writes nothing.
            byte[] stBuffer = new byte[4096];
            int nRead;
            while ((nRead = m_stream.Read(stBuffer, 0, stBuffer.Length)) > 0)
            {
                stream.Write(stBuffer, 0, nRead);
            }
            // The returned name is the one given to Import, not taken from the content.
            return m_stStreamName;
        }
        #endregion

        #region IXmlDescriptionConverter Members

        public string[] XmlRootElements
        {
            get
            {

                return new string[]{
                                       "DeviceDescription"
                                   };
            }
        }
        #endregion
    }
}
