// Stands in for the outside NetworkLibrary's packet catalogue base (Packet), its message base (Packet.PKS_PACKET),
// the catalogue look-up helper (PacketUtil) and the library's error log (Log).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using NetworkLibrary.PacketType;

namespace NetworkLibrary
{
	/// <summary>
	/// A catalogue of messages: GetLastObject(sup, sub) makes a new empty message for a header pair, or
	/// null for a pair it does not know. ToPacket turns one framed message into its object.
	/// </summary>
	public abstract class Packet
	{
		public abstract object GetLastObject(int sup, int sub);

		/// <summary>
		/// Reads the message that starts at pos (header included): the catalogue makes the object, the
		/// fields fill themselves in order. Null when the catalogue does not know the header pair.
		/// </summary>
		public PKS_PACKET ToPacket(byte[] buff, int pos)
		{
			int sup = BinaryPrimitives.ReadUInt16LittleEndian(buff.AsSpan(pos + 4));
			int sub = BinaryPrimitives.ReadUInt16LittleEndian(buff.AsSpan(pos + 6));
			PKS_PACKET packet = GetLastObject(sup, sub) as PKS_PACKET;
			if (packet == null)
				return null;

			packet.sError = BinaryPrimitives.ReadInt16LittleEndian(buff.AsSpan(pos + 8));
			pos += PKS_PACKET.HEADER_SIZE;
			for (int i = 0; i < packet.fields.Length; i++)
				packet.fields[i].ToType(buff, ref pos);
			return packet;
		}

		/// <summary>
		/// A message: its header pair (SUP direction, SUB message), an error code and its fields in wire
		/// order. On the wire: int32 total size (header included), uint16 SUP, uint16 SUB, int16 sError,
		/// then each field. A message made with no arguments, or disposed, is empty: size 0.
		/// </summary>
		public class PKS_PACKET
		{
			public const int HEADER_SIZE = 10;
			const int PACKET_VERSION = 1;

			protected internal PrimitiveType[] fields;
			public short sError;
			int m_nSUP;
			int m_nSUB;
			bool m_bEmpty;

			public PKS_PACKET()
			{
				fields = new PrimitiveType[0];
				m_bEmpty = true;
			}

			public PKS_PACKET(int sup, int sub, int fieldCount)
			{
				fields = new PrimitiveType[fieldCount];
				m_nSUP = sup;
				m_nSUB = sub;
			}

			public int GetSUP() { return m_nSUP; }
			public int GetSUB() { return m_nSUB; }
			public int GetPacketVersion() { return PACKET_VERSION; }

			public int GetSize()
			{
				if (m_bEmpty)
					return 0;
				int size = HEADER_SIZE;
				for (int i = 0; i < fields.Length; i++)
					size += fields[i].GetSize();
				return size;
			}

			/// <summary>
			/// Takes the header and every field value of a message of the same class.
			/// </summary>
			public void Copy(PKS_PACKET source)
			{
				m_nSUP = source.m_nSUP;
				m_nSUB = source.m_nSUB;
				m_bEmpty = source.m_bEmpty;
				sError = source.sError;
				for (int i = 0; i < fields.Length; i++)
					fields[i].Assign(source.fields[i]);
			}

			/// <summary>
			/// Empties the message: no fields, no error, size 0.
			/// </summary>
			public void Dispose()
			{
				fields = new PrimitiveType[0];
				sError = 0;
				m_bEmpty = true;
			}

			/// <summary>
			/// The whole message as it goes on the wire, header included.
			/// </summary>
			public byte[] ToBytes()
			{
				int size = HEADER_SIZE;
				for (int i = 0; i < fields.Length; i++)
					size += fields[i].GetSize();

				byte[] buff = new byte[size];
				BinaryPrimitives.WriteInt32LittleEndian(buff.AsSpan(0), size);
				BinaryPrimitives.WriteUInt16LittleEndian(buff.AsSpan(4), (ushort)m_nSUP);
				BinaryPrimitives.WriteUInt16LittleEndian(buff.AsSpan(6), (ushort)m_nSUB);
				BinaryPrimitives.WriteInt16LittleEndian(buff.AsSpan(8), sError);
				int pos = HEADER_SIZE;
				for (int i = 0; i < fields.Length; i++)
					fields[i].ToBytes(buff, ref pos);
				return buff;
			}
		}
	}

	/// <summary>
	/// Looks a header pair up in the catalogues that clients were built with, in the order they were
	/// built; the first catalogue that knows the pair makes the message.
	/// </summary>
	public static class PacketUtil
	{
		static readonly List<Packet> s_catalogues = new List<Packet>();

		/// <summary>
		/// A catalogue of a class already listed replaces the earlier one in its place.
		/// </summary>
		internal static void AddCatalogue(Packet catalogue)
		{
			lock (s_catalogues)
			{
				for (int i = 0; i < s_catalogues.Count; i++)
				{
					if (s_catalogues[i].GetType() == catalogue.GetType())
					{
						s_catalogues[i] = catalogue;
						return;
					}
				}
				s_catalogues.Add(catalogue);
			}
		}

		public static object GetLastObject(int sup, int sub)
		{
			lock (s_catalogues)
			{
				for (int i = 0; i < s_catalogues.Count; i++)
				{
					object packet = s_catalogues[i].GetLastObject(sup, sub);
					if (packet != null)
						return packet;
				}
			}
			return null;
		}
	}

	public static class Log
	{
		public static void PrintError(string message)
		{
			Console.Error.WriteLine("[NetworkLibrary] " + message);
		}
	}
}
