/*
 * Holds a server reply's message text and integer status code.
 */
namespace ObvaTec.Common.Services.COPD
{
    public class COPDResponse
    {
		public string message { get; set; }
		public int code { get; set; }
	}
}
