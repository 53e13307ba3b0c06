// Replaces the value converter of the native plug-in WP.Plugins (class TypeHelper).

using System;
using System.Collections;
using System.Globalization;

namespace WP.Plugins
{
	/// <summary>
	/// Converts a decoded value (table attribute text, AMF3 reply value) to a field's type: text to
	/// numbers, bools and enums, numbers between numeric types, string-keyed maps to objects of the
	/// type (public fields of the same name, recursively), arrays and lists element by element.
	/// </summary>
	public static class TypeHelper
	{
		public static object ChangeType(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type == typeof(string))
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (type.IsEnum)
			{
				if (value is string)
				{
					return Enum.Parse(type, (string)value, true);
				}
				return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
			}
			if (type == typeof(bool))
			{
				bool flag;
				if (value is string && bool.TryParse((string)value, out flag))
				{
					return flag;
				}
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			if (value is IDictionary)
			{
				return ToObject((IDictionary)value, type);
			}
			if (value is IList && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
			{
				return ToList((IList)value, type);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// Fills the public fields named by the keys; keys with no field or a value that does not
		// convert are skipped.
		private static object ToObject(IDictionary values, Type type)
		{
			object instance = Activator.CreateInstance(type);
			foreach (DictionaryEntry entry in values)
			{
				var field = Helper.GetField(type, Convert.ToString(entry.Key));
				if (field == null)
				{
					continue;
				}
				try
				{
					field.SetValue(instance, ChangeType(entry.Value, field.FieldType));
				}
				catch (Exception)
				{
				}
			}
			return instance;
		}

		private static object ToList(IList values, Type type)
		{
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, values.Count);
				for (int i = 0; i < values.Count; i++)
				{
					array.SetValue(ChangeType(values[i], elementType), i);
				}
				return array;
			}
			IList list = (IList)Activator.CreateInstance(type);
			Type itemType = Helper.GetGenericArgument(type, 0) ?? typeof(object);
			foreach (object value in values)
			{
				list.Add(ChangeType(value, itemType));
			}
			return list;
		}
	}
}
