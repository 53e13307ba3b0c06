/*
 * Encode and Decode each build a fresh Writer or Reader, so the string, object and traits
 * reference tables last for one call and their indexes never carry over between messages. Reader
 * walks the byte array with one cursor, switches on each type marker and recurses through
 * ReadValue for nested entries. Writer appends to a MemoryStream and picks the marker from the
 * value's runtime type. Both sides add table entries in the order values first appear, which is
 * what lets an index written by Writer name the same value in Reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Network.AMF3;

namespace Network
{
	/// <summary>
	/// AMF3 coder of request and reply bodies. Decode gives: undefined/null as null, booleans as bool,
	/// integers as int, numbers as double, strings (and XML) as string, dates as DateTime (UTC),
	/// dense arrays as object[] (an array with named entries as ASObject), objects (anonymous or typed)
	/// as ASObject, byte arrays as byte[]. Encode writes ASObject/IDictionary as anonymous dynamic
	/// objects, arrays and lists as dense arrays, ints in the 29-bit range as integers and other
	/// numbers as doubles. Both use AMF3's string, object and traits reference tables.
	/// </summary>
	public static class AMFCoder
	{
		/// <summary>
		/// Bounds of the 29-bit signed integer, -268435456 to 268435455; WriteInteger sends
		/// anything outside them as a double.
		/// </summary>
		private const int MIN_INT = -(1 << 28);
		private const int MAX_INT = (1 << 28) - 1;

		public static byte[] Encode(object value)
		{
			Writer writer = new Writer();
			writer.WriteValue(value);
			return writer.Stream.ToArray();
		}

		public static object Decode(byte[] data)
		{
			Reader reader = new Reader(data);
			// Only the first value is read; any bytes after it are ignored.
			return reader.ReadValue();
		}

		// Traits of an object: class name, sealed member names and whether it is dynamic.
		private class Traits
		{
			public string ClassName;
			public string[] Members;
			public bool Dynamic;
		}

		private class Reader
		{
			private byte[] mData;
			private int mPosition;
			private List<string> mStrings = new List<string>();
			private List<object> mObjects = new List<object>();
			private List<Traits> mTraits = new List<Traits>();

			public Reader(byte[] data)
			{
				mData = data;
			}

			public object ReadValue()
			{
				byte type = ReadByte();
				switch (type)
				{
				case AMF3TypeCode.Undefined:
				case AMF3TypeCode.Null:
					return null;
				case AMF3TypeCode.BooleanFalse:
					return false;
				case AMF3TypeCode.BooleanTrue:
					return true;
				case AMF3TypeCode.Integer:
					// 29-bit signed.
					int value = ReadU29();
					// Bit 28 is the sign: U29 0x1FFFFFFF has it set and becomes 0x1FFFFFFF -
					// 0x20000000 = -1.
					return (value & 0x10000000) != 0 ? value - 0x20000000 : value;
				case AMF3TypeCode.Number:
					return ReadDouble();
				case AMF3TypeCode.String:
					return ReadString();
				case AMF3TypeCode.Xml:
				case AMF3TypeCode.Xml2:
					return ReadXml();
				case AMF3TypeCode.DateTime:
					return ReadDate();
				case AMF3TypeCode.Array:
					return ReadArray();
				case AMF3TypeCode.Object:
					return ReadObject();
				case AMF3TypeCode.ByteArray:
					return ReadByteArray();
				}
				// An unknown marker stops decoding, because the length of the value that follows
				// cannot be known.
				throw new NotSupportedException("AMF3 type " + type + " is not supported.");
			}

			private byte ReadByte()
			{
				// Reading past the end of mData throws IndexOutOfRangeException; a truncated body
				// fails here.
				return mData[mPosition++];
			}

			/// <summary>
			/// The first three bytes carry 7 bits each while their high bit is set, and a fourth
			/// byte adds 8 full bits. For example, bytes 0x82 0x2C give value 2 and then (2
			/// &lt;&lt; 7) | 44 = 300.
			/// </summary>
			private int ReadU29()
			{
				int value = 0;
				for (int i = 0; i < 3; i++)
				{
					byte b = ReadByte();
					value = (value << 7) | (b & 0x7F);
					if ((b & 0x80) == 0)
					{
						return value;
					}
				}
				return (value << 8) | ReadByte();
			}

			private double ReadDouble()
			{
				long bits = 0;
				for (int i = 0; i < 8; i++)
				{
					// Big-endian: the first byte becomes the most significant byte of the IEEE
					// double.
					bits = (bits << 8) | ReadByte();
				}
				return BitConverter.Int64BitsToDouble(bits);
			}

			private string ReadUtf8(int length)
			{
				string value = Encoding.UTF8.GetString(mData, mPosition, length);
				mPosition += length;
				return value;
			}

			private string ReadString()
			{
				int header = ReadU29();
				// A clear low bit makes header >> 1 an index into the string table; a set low bit
				// makes it the UTF-8 byte length.
				if ((header & 1) == 0)
				{
					return mStrings[header >> 1];
				}
				string value = ReadUtf8(header >> 1);
				// The empty string is never sent by reference.
				if (value.Length > 0)
				{
					mStrings.Add(value);
				}
				return value;
			}

			private string ReadXml()
			{
				int header = ReadU29();
				if ((header & 1) == 0)
				{
					// XML uses the object table, not the string table, so its indexes are counted
					// together with dates, arrays, objects and byte arrays.
					return (string)mObjects[header >> 1];
				}
				string value = ReadUtf8(header >> 1);
				mObjects.Add(value);
				return value;
			}

			private object ReadDate()
			{
				int header = ReadU29();
				if ((header & 1) == 0)
				{
					return mObjects[header >> 1];
				}
				// For an inline date the header carries no length; the double that follows is
				// milliseconds since the Unix epoch.
				DateTime value = DateTime.UnixEpoch.AddMilliseconds(ReadDouble());
				mObjects.Add(value);
				return value;
			}

			private object ReadByteArray()
			{
				int header = ReadU29();
				if ((header & 1) == 0)
				{
					return mObjects[header >> 1];
				}
				byte[] value = new byte[header >> 1];
				Buffer.BlockCopy(mData, mPosition, value, 0, value.Length);
				mPosition += value.Length;
				mObjects.Add(value);
				return value;
			}

			private object ReadArray()
			{
				int header = ReadU29();
				if ((header & 1) == 0)
				{
					return mObjects[header >> 1];
				}
				int count = header >> 1;
				// The slot is taken before the entries are read, so entries may refer back to it.
				int index = mObjects.Count;
				mObjects.Add(null);

				string key = ReadString();
				if (key.Length == 0)
				{
					object[] array = new object[count];
					mObjects[index] = array;
					for (int i = 0; i < count; i++)
					{
						array[i] = ReadValue();
					}
					return array;
				}

				// Named entries first, then the dense part under the keys "0", "1", ...
				ASObject obj = new ASObject();
				mObjects[index] = obj;
				while (key.Length > 0)
				{
					obj[key] = ReadValue();
					key = ReadString();
				}
				for (int i = 0; i < count; i++)
				{
					obj[i.ToString()] = ReadValue();
				}
				return obj;
			}

			private object ReadObject()
			{
				int header = ReadU29();
				if ((header & 1) == 0)
				{
					return mObjects[header >> 1];
				}

				Traits traits;
				// Header bits: bit 0 means an inline object, bit 1 inline traits, bit 2
				// externalizable and bit 3 dynamic, and the rest is the sealed member count. For
				// example, 0x0B is inline, inline traits, dynamic, with 0 members; with bit 1
				// clear, header >> 2 indexes mTraits.
				if ((header & 2) == 0)
				{
					traits = mTraits[header >> 2];
				}
				else
				{
					if ((header & 4) != 0)
					{
						throw new NotSupportedException("AMF3 externalizable objects are not supported.");
					}
					traits = new Traits();
					traits.Dynamic = (header & 8) != 0;
					traits.ClassName = ReadString();
					traits.Members = new string[header >> 4];
					for (int i = 0; i < traits.Members.Length; i++)
					{
						traits.Members[i] = ReadString();
					}
					mTraits.Add(traits);
				}

				ASObject obj = new ASObject();
				// Registered before the members are read, so a member may refer back to this
				// object.
				mObjects.Add(obj);
				for (int i = 0; i < traits.Members.Length; i++)
				{
					obj[traits.Members[i]] = ReadValue();
				}
				if (traits.Dynamic)
				{
					string key = ReadString();
					// Dynamic members run until an empty key.
					while (key.Length > 0)
					{
						obj[key] = ReadValue();
						key = ReadString();
					}
				}
				return obj;
			}
		}

		private class Writer
		{
			public MemoryStream Stream = new MemoryStream();
			private Dictionary<string, int> mStrings = new Dictionary<string, int>();
			/// <summary>
			/// Lookup is by identity, so two distinct but equal dictionaries or lists are each
			/// written in full.
			/// </summary>
			private Dictionary<object, int> mObjects = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
			// Only one traits kind is written: the anonymous dynamic object with no sealed members.
			private bool mAnonymousTraitsWritten;

			public void WriteValue(object value)
			{
				if (value == null)
				{
					Stream.WriteByte(AMF3TypeCode.Null);
				}
				else if (value is bool)
				{
					Stream.WriteByte((bool)value ? AMF3TypeCode.BooleanTrue : AMF3TypeCode.BooleanFalse);
				}
				else if (value is string)
				{
					Stream.WriteByte(AMF3TypeCode.String);
					WriteString((string)value);
				}
				else if (value is Enum || value is int || value is short || value is sbyte || value is byte
					|| value is ushort || value is uint || value is long || value is ulong)
				{
					WriteInteger(value);
				}
				else if (value is double || value is float || value is decimal)
				{
					Stream.WriteByte(AMF3TypeCode.Number);
					WriteDouble(Convert.ToDouble(value));
				}
				else if (value is DateTime)
				{
					Stream.WriteByte(AMF3TypeCode.DateTime);
					if (!WriteReference(value))
					{
						WriteU29(1);
						WriteDouble((((DateTime)value).ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds);
					}
				}
				else if (value is byte[])
				{
					byte[] bytes = (byte[])value;
					Stream.WriteByte(AMF3TypeCode.ByteArray);
					if (!WriteReference(value))
					{
						WriteU29((bytes.Length << 1) | 1);
						Stream.Write(bytes, 0, bytes.Length);
					}
				}
				else if (value is IDictionary)
				{
					// Tested before IList, so a type implementing both is written as an object.
					WriteObject((IDictionary)value);
				}
				else if (value is IList)
				{
					IList list = (IList)value;
					Stream.WriteByte(AMF3TypeCode.Array);
					if (!WriteReference(value))
					{
						WriteU29((list.Count << 1) | 1);
						WriteString(string.Empty);
						foreach (object item in list)
						{
							WriteValue(item);
						}
					}
				}
				else
				{
					throw new NotSupportedException("AMF3 cannot encode " + value.GetType().FullName + ".");
				}
			}

			private void WriteInteger(object value)
			{
				// Enums are written as their number; values outside the 29-bit range as doubles.
				double number = value is ulong ? (double)(ulong)value : (double)Convert.ToInt64(value);
				if (number >= MIN_INT && number <= MAX_INT)
				{
					Stream.WriteByte(AMF3TypeCode.Integer);
					// The mask keeps the low 29 bits of the two's complement: -1 becomes
					// 0x1FFFFFFF, which WriteU29 sends as four 0xFF bytes.
					WriteU29((int)number & 0x1FFFFFFF);
				}
				else
				{
					Stream.WriteByte(AMF3TypeCode.Number);
					WriteDouble(number);
				}
			}

			private void WriteObject(IDictionary dictionary)
			{
				Stream.WriteByte(AMF3TypeCode.Object);
				if (WriteReference(dictionary))
				{
					return;
				}
				// Header 1 has bit 0 set for an inline object and bit 1 clear for a traits
				// reference, whose index 1 >> 2 = 0. That index is right only because these traits
				// are the first and only ones this Writer emits.
				if (mAnonymousTraitsWritten)
				{
					// Traits reference 0, the anonymous traits written first.
					WriteU29(1);
				}
				else
				{
					// Inline traits, dynamic, no sealed members, empty class name.
					WriteU29(0x0B);
					WriteString(string.Empty);
					mAnonymousTraitsWritten = true;
				}
				foreach (DictionaryEntry entry in dictionary)
				{
					WriteString(Convert.ToString(entry.Key));
					WriteValue(entry.Value);
				}
				// The empty key ends the dynamic members.
				WriteString(string.Empty);
			}

			// Writes a reference to an object written before and returns true, or adds it to the table.
			private bool WriteReference(object value)
			{
				int index;
				if (mObjects.TryGetValue(value, out index))
				{
					WriteU29(index << 1);
					return true;
				}
				// The index is taken before the contents are written, matching the Reader, which
				// also reserves the slot before reading entries.
				mObjects.Add(value, mObjects.Count);
				return false;
			}

			private void WriteString(string value)
			{
				// An empty string is sent inline as header 1 and never enters the table, matching
				// ReadString.
				if (value.Length == 0)
				{
					WriteU29(1);
					return;
				}
				int index;
				if (mStrings.TryGetValue(value, out index))
				{
					WriteU29(index << 1);
					return;
				}
				// Indexes follow first appearance, the same order in which ReadString fills
				// mStrings.
				mStrings.Add(value, mStrings.Count);
				byte[] bytes = Encoding.UTF8.GetBytes(value);
				WriteU29((bytes.Length << 1) | 1);
				Stream.Write(bytes, 0, bytes.Length);
			}

			private void WriteU29(int value)
			{
				// The bounds 0x80, 0x4000 and 0x200000 are 7, 14 and 21 bits. For example, 300 is
				// written as 0x82 0x2C, and larger values use four bytes whose last byte holds 8
				// bits.
				if (value < 0x80)
				{
					Stream.WriteByte((byte)value);
				}
				else if (value < 0x4000)
				{
					Stream.WriteByte((byte)((value >> 7) | 0x80));
					Stream.WriteByte((byte)(value & 0x7F));
				}
				else if (value < 0x200000)
				{
					Stream.WriteByte((byte)((value >> 14) | 0x80));
					Stream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
					Stream.WriteByte((byte)(value & 0x7F));
				}
				else
				{
					Stream.WriteByte((byte)((value >> 22) | 0x80));
					Stream.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
					Stream.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
					Stream.WriteByte((byte)(value & 0xFF));
				}
			}

			private void WriteDouble(double value)
			{
				long bits = BitConverter.DoubleToInt64Bits(value);
				for (int i = 7; i >= 0; i--)
				{
					// Most significant byte first, the order ReadDouble expects.
					Stream.WriteByte((byte)(bits >> (i * 8)));
				}
			}
		}
	}
}
