// Stands in for the outside NetworkLibrary's TCP framing (NetworkLibrary.TCPPacket): cuts a byte stream into
// whole messages by their size header and turns each into its object through a catalogue.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace NetworkLibrary.TCPPacket
{
	public class PacketReader
	{
		Packet m_catalogue;
		byte[] m_buffer = new byte[8192];
		int m_count;

		public PacketReader(Packet catalogue)
		{
			m_catalogue = catalogue;
		}

		/// <summary>
		/// Adds received bytes and returns the messages they complete, in order. A message the
		/// catalogue does not know is logged and dropped.
		/// </summary>
		public List<Packet.PKS_PACKET> Add(byte[] data, int count)
		{
			if (m_count + count > m_buffer.Length)
				Array.Resize(ref m_buffer, Math.Max(m_buffer.Length * 2, m_count + count));
			Buffer.BlockCopy(data, 0, m_buffer, m_count, count);
			m_count += count;

			List<Packet.PKS_PACKET> packets = new List<Packet.PKS_PACKET>();
			int pos = 0;
			while (m_count - pos >= Packet.PKS_PACKET.HEADER_SIZE)
			{
				int size = BinaryPrimitives.ReadInt32LittleEndian(m_buffer.AsSpan(pos));
				if (size < Packet.PKS_PACKET.HEADER_SIZE)
					throw new InvalidOperationException("bad packet size " + size);
				if (m_count - pos < size)
					break;

				Packet.PKS_PACKET packet = m_catalogue.ToPacket(m_buffer, pos);
				if (packet != null)
					packets.Add(packet);
				else
					Log.PrintError("unknown packet SUP " + BinaryPrimitives.ReadUInt16LittleEndian(m_buffer.AsSpan(pos + 4))
						+ " SUB " + BinaryPrimitives.ReadUInt16LittleEndian(m_buffer.AsSpan(pos + 6)));
				pos += size;
			}

			Buffer.BlockCopy(m_buffer, pos, m_buffer, 0, m_count - pos);
			m_count -= pos;
			return packets;
		}
	}
}
