// Stands in for the game servers' message building: fills a catalogue message's fields by their declared names
// from the data file, and copies fields between two messages by name.
using System;
using System.Reflection;
using System.Text.Json;
using NetworkLibrary;
using NetworkLibrary.PacketType;

namespace Servers
{
	/// <summary>
	/// A message's fields are its public fields of a PrimitiveType kind, the ones its constructor puts in
	/// wire order. A composite (Pack*) is filled from a JSON object by its own field names, a PArray from
	/// a JSON array, each element by its kind.
	/// </summary>
	static class PacketFields
	{
		/// <summary>
		/// Sets the fields named in values (a JSON object); "sError" sets the message's error code.
		/// Throws FormatException for a name the message lacks or a value of the wrong kind.
		/// </summary>
		public static void Fill(Packet.PKS_PACKET packet, JsonElement values, string strName)
		{
			if (values.ValueKind != JsonValueKind.Object)
				throw new FormatException(strName + ": the values must be a JSON object");
			foreach (JsonProperty property in values.EnumerateObject())
			{
				if (property.Name == "sError")
				{
					packet.sError = property.Value.GetInt16();
					continue;
				}
				PrimitiveType field = GetField(packet, property.Name, strName);
				SetValue(field, property.Value, strName + "." + property.Name);
			}
		}

		/// <summary>
		/// Gives every array left unset (null) no elements, down through composites and array elements,
		/// so that a reply's empty fields reach the client as empty lists.
		/// </summary>
		public static void EmptyArrays(object holder)
		{
			foreach (FieldInfo info in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!typeof(PrimitiveType).IsAssignableFrom(info.FieldType))
					continue;
				PrimitiveType field = (PrimitiveType)info.GetValue(holder);
				if (field == null)
					continue;
				Type type = field.GetType();
				if (IsArray(type))
				{
					FieldInfo arrayInfo = type.GetField("array");
					Array elements = (Array)arrayInfo.GetValue(field);
					if (elements == null)
						arrayInfo.SetValue(field, Array.CreateInstance(type.GetGenericArguments()[0], 0));
					else
					{
						foreach (PrimitiveType element in elements)
							EmptyArrays(element);
					}
				}
				else
					EmptyArrays(field);
			}
		}

		/// <summary>
		/// Copies each field of source into the field of target with the same name and kind; the other
		/// fields of target stay as they are.
		/// </summary>
		public static void CopyByName(Packet.PKS_PACKET source, Packet.PKS_PACKET target)
		{
			foreach (FieldInfo info in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!typeof(PrimitiveType).IsAssignableFrom(info.FieldType))
					continue;
				FieldInfo sourceInfo = source.GetType().GetField(info.Name, BindingFlags.Public | BindingFlags.Instance);
				if (sourceInfo == null || sourceInfo.FieldType != info.FieldType)
					continue;
				((PrimitiveType)info.GetValue(target)).Assign((PrimitiveType)sourceInfo.GetValue(source));
			}
		}

		/// <summary>
		/// The named field of a message or composite, or null when it has none.
		/// </summary>
		public static PrimitiveType FindField(object holder, string strField)
		{
			FieldInfo info = holder.GetType().GetField(strField, BindingFlags.Public | BindingFlags.Instance);
			if (info == null || !typeof(PrimitiveType).IsAssignableFrom(info.FieldType))
				return null;
			return (PrimitiveType)info.GetValue(holder);
		}

		static PrimitiveType GetField(object holder, string strField, string strWhere)
		{
			PrimitiveType field = FindField(holder, strField);
			if (field == null)
				throw new FormatException(strWhere + " has no field " + strField);
			return field;
		}

		static bool IsArray(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(PArray<>);
		}

		static void SetValue(PrimitiveType field, JsonElement value, string strWhere)
		{
			if (IsArray(field.GetType()))
				SetArray(field, value, strWhere);
			else if (!SetScalar(field, value, strWhere))
			{
				if (value.ValueKind != JsonValueKind.Object)
					throw new FormatException(strWhere + ": a JSON object is needed");
				foreach (JsonProperty property in value.EnumerateObject())
					SetValue(GetField(field, property.Name, strWhere), property.Value, strWhere + "." + property.Name);
			}
		}

		/// <summary>
		/// Sets a single-value field; false when the field is a composite.
		/// </summary>
		static bool SetScalar(PrimitiveType field, JsonElement value, string strWhere)
		{
			try
			{
				if (field is PByte)
					((PByte)field).n = value.GetByte();
				else if (field is PBool)
					((PBool)field).b = value.GetBoolean();
				else if (field is PShort)
					((PShort)field).n = value.GetInt16();
				else if (field is PUShort)
					((PUShort)field).n = value.GetUInt16();
				else if (field is PInteger)
					((PInteger)field).n = value.GetInt32();
				else if (field is PLong)
					((PLong)field).n = value.GetInt64();
				else if (field is PFloat)
					((PFloat)field).f = value.GetSingle();
				else if (field is PString)
					((PString)field).str = value.GetString();
				else if (field is PDateTime)
					((PDateTime)field).time = value.GetDateTime();
				else if (field is PGuid)
					((PGuid)field).guid = value.GetGuid();
				else
					return false;
				return true;
			}
			catch (Exception e) when (e is InvalidOperationException || e is FormatException)
			{
				throw new FormatException(strWhere + ": " + e.Message);
			}
		}

		static void SetArray(PrimitiveType field, JsonElement value, string strWhere)
		{
			if (value.ValueKind != JsonValueKind.Array)
				throw new FormatException(strWhere + ": a JSON array is needed");
			Type elementType = field.GetType().GetGenericArguments()[0];
			Array elements = Array.CreateInstance(elementType, value.GetArrayLength());
			int i = 0;
			foreach (JsonElement item in value.EnumerateArray())
			{
				PrimitiveType element = (PrimitiveType)Activator.CreateInstance(elementType);
				SetValue(element, item, strWhere + "[" + i + "]");
				elements.SetValue(element, i++);
			}
			field.GetType().GetField("array").SetValue(field, elements);
		}
	}
}
