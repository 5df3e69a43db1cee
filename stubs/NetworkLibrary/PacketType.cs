// Stands in for the outside NetworkLibrary's field types (NetworkLibrary.PacketType): each field writes and reads
// itself little-endian at a moving position, reports its size and copies another field's value.
using System;
using System.Buffers.Binary;
using System.Text;

namespace NetworkLibrary.PacketType
{
	/// <summary>
	/// One field of a packet, or a composite of fields. ToBytes writes at pos and moves pos past what it
	/// wrote; ToType reads the same layout back; GetSize is the number of bytes ToBytes writes.
	/// </summary>
	public abstract class PrimitiveType
	{
		public abstract void ToBytes(byte[] buff, ref int pos);
		public abstract void ToType(byte[] buff, ref int pos);
		public abstract int GetSize();
		public abstract void Assign(PrimitiveType rhs);
	}

	public class PByte : PrimitiveType
	{
		public byte n;

		public override void ToBytes(byte[] buff, ref int pos) { buff[pos] = n; pos += 1; }
		public override void ToType(byte[] buff, ref int pos) { n = buff[pos]; pos += 1; }
		public override int GetSize() { return 1; }
		public override void Assign(PrimitiveType rhs) { n = ((PByte)rhs).n; }
	}

	public class PBool : PrimitiveType
	{
		public bool b;

		public override void ToBytes(byte[] buff, ref int pos) { buff[pos] = (byte)(b ? 1 : 0); pos += 1; }
		public override void ToType(byte[] buff, ref int pos) { b = buff[pos] != 0; pos += 1; }
		public override int GetSize() { return 1; }
		public override void Assign(PrimitiveType rhs) { b = ((PBool)rhs).b; }
	}

	public class PShort : PrimitiveType
	{
		public short n;

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteInt16LittleEndian(buff.AsSpan(pos), n); pos += 2; }
		public override void ToType(byte[] buff, ref int pos) { n = BinaryPrimitives.ReadInt16LittleEndian(buff.AsSpan(pos)); pos += 2; }
		public override int GetSize() { return 2; }
		public override void Assign(PrimitiveType rhs) { n = ((PShort)rhs).n; }
	}

	public class PUShort : PrimitiveType
	{
		public ushort n;

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteUInt16LittleEndian(buff.AsSpan(pos), n); pos += 2; }
		public override void ToType(byte[] buff, ref int pos) { n = BinaryPrimitives.ReadUInt16LittleEndian(buff.AsSpan(pos)); pos += 2; }
		public override int GetSize() { return 2; }
		public override void Assign(PrimitiveType rhs) { n = ((PUShort)rhs).n; }
	}

	public class PInteger : PrimitiveType
	{
		public int n;

		public PInteger() { }
		public PInteger(int value) { n = value; }

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteInt32LittleEndian(buff.AsSpan(pos), n); pos += 4; }
		public override void ToType(byte[] buff, ref int pos) { n = BinaryPrimitives.ReadInt32LittleEndian(buff.AsSpan(pos)); pos += 4; }
		public override int GetSize() { return 4; }
		public override void Assign(PrimitiveType rhs) { n = ((PInteger)rhs).n; }
	}

	public class PLong : PrimitiveType
	{
		public long n;

		public PLong() { }
		public PLong(long value) { n = value; }

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteInt64LittleEndian(buff.AsSpan(pos), n); pos += 8; }
		public override void ToType(byte[] buff, ref int pos) { n = BinaryPrimitives.ReadInt64LittleEndian(buff.AsSpan(pos)); pos += 8; }
		public override int GetSize() { return 8; }
		public override void Assign(PrimitiveType rhs) { n = ((PLong)rhs).n; }
	}

	public class PFloat : PrimitiveType
	{
		public float f;

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteSingleLittleEndian(buff.AsSpan(pos), f); pos += 4; }
		public override void ToType(byte[] buff, ref int pos) { f = BinaryPrimitives.ReadSingleLittleEndian(buff.AsSpan(pos)); pos += 4; }
		public override int GetSize() { return 4; }
		public override void Assign(PrimitiveType rhs) { f = ((PFloat)rhs).f; }
	}

	/// <summary>
	/// Int32 byte count, then the UTF-8 bytes; a count of -1 stands for a null string.
	/// </summary>
	public class PString : PrimitiveType
	{
		public string str = string.Empty;

		public override void ToBytes(byte[] buff, ref int pos)
		{
			if (str == null)
			{
				BinaryPrimitives.WriteInt32LittleEndian(buff.AsSpan(pos), -1);
				pos += 4;
				return;
			}
			int count = Encoding.UTF8.GetBytes(str, 0, str.Length, buff, pos + 4);
			BinaryPrimitives.WriteInt32LittleEndian(buff.AsSpan(pos), count);
			pos += 4 + count;
		}

		public override void ToType(byte[] buff, ref int pos)
		{
			int count = BinaryPrimitives.ReadInt32LittleEndian(buff.AsSpan(pos));
			pos += 4;
			if (count < 0)
			{
				str = null;
				return;
			}
			str = Encoding.UTF8.GetString(buff, pos, count);
			pos += count;
		}

		public override int GetSize() { return 4 + (str == null ? 0 : Encoding.UTF8.GetByteCount(str)); }
		public override void Assign(PrimitiveType rhs) { str = ((PString)rhs).str; }
	}

	/// <summary>
	/// The date as its 64-bit binary form (ticks and kind).
	/// </summary>
	public class PDateTime : PrimitiveType
	{
		public DateTime time;

		public override void ToBytes(byte[] buff, ref int pos) { BinaryPrimitives.WriteInt64LittleEndian(buff.AsSpan(pos), time.ToBinary()); pos += 8; }
		public override void ToType(byte[] buff, ref int pos) { time = DateTime.FromBinary(BinaryPrimitives.ReadInt64LittleEndian(buff.AsSpan(pos))); pos += 8; }
		public override int GetSize() { return 8; }
		public override void Assign(PrimitiveType rhs) { time = ((PDateTime)rhs).time; }
	}

	public class PGuid : PrimitiveType
	{
		public Guid guid;

		public override void ToBytes(byte[] buff, ref int pos) { guid.TryWriteBytes(buff.AsSpan(pos, 16)); pos += 16; }
		public override void ToType(byte[] buff, ref int pos) { guid = new Guid(buff.AsSpan(pos, 16)); pos += 16; }
		public override int GetSize() { return 16; }
		public override void Assign(PrimitiveType rhs) { guid = ((PGuid)rhs).guid; }
	}

	/// <summary>
	/// Int32 element count, then each element; a count of -1 stands for a null array.
	/// </summary>
	public class PArray<T> : PrimitiveType where T : PrimitiveType, new()
	{
		public T[] array;

		public override void ToBytes(byte[] buff, ref int pos)
		{
			BinaryPrimitives.WriteInt32LittleEndian(buff.AsSpan(pos), array == null ? -1 : array.Length);
			pos += 4;
			if (array == null)
				return;
			for (int i = 0; i < array.Length; i++)
				array[i].ToBytes(buff, ref pos);
		}

		public override void ToType(byte[] buff, ref int pos)
		{
			int count = BinaryPrimitives.ReadInt32LittleEndian(buff.AsSpan(pos));
			pos += 4;
			if (count < 0)
			{
				array = null;
				return;
			}
			array = new T[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new T();
				array[i].ToType(buff, ref pos);
			}
		}

		public override int GetSize()
		{
			int size = 4;
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
					size += array[i].GetSize();
			}
			return size;
		}

		/// <summary>
		/// Copies element by element into new objects, so the two arrays share nothing.
		/// </summary>
		public override void Assign(PrimitiveType rhs)
		{
			T[] source = ((PArray<T>)rhs).array;
			if (source == null)
			{
				array = null;
				return;
			}
			array = new T[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				array[i] = new T();
				array[i].Assign(source[i]);
			}
		}
	}
}
