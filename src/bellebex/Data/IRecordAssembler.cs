/*
 * Declares a receiver fed raw byte chunks, plus a handler type for Base64 text messages.
 */
namespace BelleBex.Data
{
	public delegate void Base64MessageHandler (object sender, string message);
	
	public interface IRecordAssembler
	{
		void BytesReceived(object sender, byte[] bytes, int length);
	}
}
