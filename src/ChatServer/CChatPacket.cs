using NetworkLibrary;
using ChatServer;

namespace ChatServer
{
	/// <summary>
	/// Chat packet type with nothing built in: GetLastObject returns null for every SUP and SUB.
	/// </summary>
	public class CChatPacket : Packet
	{
		/// <summary>
		/// Message numbers of the chat link. The catalogue has no messages yet, so there are none.
		/// </summary>
		public enum SUB
		{
		}
		
		public CChatPacket()
		{
		}
		
		public override object GetLastObject (int iSUP, int iSUB)
		{
			return null;
		}
	}
}
