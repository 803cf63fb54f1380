/*
 * Bundles a request with the result code, text and integer data received for it, all fixed at
 * construction.
 */
namespace ALDARIO.Combivis.Base.Communication
{
	class ALDARIOCommResponse : IKEBCommResponse
	{
		/// <summary>
		/// With no trailing values, receivedData becomes an empty array.
		/// </summary>
		public ALDARIOCommResponse(IKEBCommRequest request, int resultCode, string receivedText, params int[] receivedData)
		{
			ReceivedText = receivedText;

			Request = request;
			ResultCode = resultCode;
			ReceivedData = receivedData;
		}

		public IKEBCommRequest Request { get; }
		public int ResultCode { get; }
		public int[] ReceivedData { get; }
		public string ReceivedText { get; }
	}
}
