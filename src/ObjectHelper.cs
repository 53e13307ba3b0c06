/*
 * Fills plain objects by reflection from ASObject maps or object arrays, reads and writes single
 * fields by name, and builds indented text dumps. Get<T> creates the instance and hands it to
 * SetValue. For maps, SetValue matches each key to a field through Helper.GetField and converts
 * the value with TypeHelper.ChangeType. For arrays, it refills a list instance with the converted
 * elements. Unsupported input, unknown keys and failed conversions are logged through Logger.Log
 * and skipped instead of thrown, so a partly filled object can come back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using WP.Plugins;

/// <summary>
/// オブジェクト関連の操作を行う機能を提供します。
/// </summary>
public class ObjectHelper
{
	public static T Get<T>(object value)
	{
		Type type = typeof(T);

		// T needs a parameterless constructor. For example, Get<List<X>> with an object[] goes
		// through the list branch of SetValue.
		object instance = Activator.CreateInstance(type);
		SetValue(instance, value);

		return (T)instance;
	}

	public static void SetValue(object instance, object value)
	{
		// Any other input, null included, is only logged, and the instance keeps its constructed
		// defaults.
		if (!(value is ASObject) && !(value is object[]))
		{
			Logger.Log("Do not support data format!!");
			return;
		}

		if (value is ASObject)
		{
			Type type = instance.GetType();
			ASObject valueHashTable = value as ASObject;
			// Each key is converted and assigned on its own. A key with no field, or a value that
			// fails conversion, is logged and the remaining keys are still applied.
			foreach (KeyValuePair<string, object> item in valueHashTable)
			{
				FieldInfo field = Helper.GetField(type, item.Key);

				try
				{
					if (field != null)
					{
						object newValue = TypeHelper.ChangeType(item.Value, field.FieldType);
						field.SetValue(instance, newValue);
					}
					else
					{
						Logger.Log(type.FullName + "." + item.Key + " set value failed.");
					}
				}
				catch (Exception ex)
				{
					Logger.Log(ex.Message + "\n" + type.FullName + "." + item.Key + " set value failed.");
				}
			}
		}
		else if (value is object[])
		{
			Type type = instance.GetType();
			// The instance must be an IList, and its first generic argument gives the element
			// type. The list is cleared first, so old contents are replaced. An element that fails
			// conversion is dropped, so 3 inputs with 1 failure yield a 2-item list.
			Type typeArg = Helper.GetGenericArgument(type, 0);

			IList list = instance as IList;
			object[] itemValues = value as object[];
			list.Clear();

			for (int i = 0; i < itemValues.Length; i++)
			{
				try
				{
					object newValue = TypeHelper.ChangeType(itemValues[i], typeArg);
					list.Add(newValue);
				}
				catch
				{
					Logger.Log(typeArg.FullName + " set value failed!!");
				}
			}
		}
	}

	public static void SetValue(object instance, string fieldName, object value)
	{
		Type type = instance.GetType();
		// The value is assigned without conversion. A missing field (null FieldInfo) or a type
		// mismatch throws inside the try and is only logged.
		FieldInfo field = Helper.GetField(type, fieldName);

		try
		{
			field.SetValue(instance, value);
		}
		catch
		{
			Logger.Log(fieldName + " set value failed!!");
		}
	}

	public static void ChangeValue(object instance, string fieldName, object value)
	{
		Type type = instance.GetType();
		FieldInfo field = Helper.GetField(type, fieldName);

		try
		{
			// Both the stored value and the delta are unboxed as int, so any other type throws
			// InvalidCastException and the field is left unchanged. For example, field 5 with
			// value 3 stores 8.
			object tmp = field.GetValue(instance);
			int newValue = (int)tmp + (int)value;
			field.SetValue(instance, newValue);
		}
		catch
		{
			Logger.Log(fieldName + " change value failed!!");
		}
	}

	public static object GetValue(object instance, string fieldName)
	{
		Type type = instance.GetType();
		FieldInfo field = Helper.GetField(type, fieldName);
		// This stays null when the field is missing or the read fails.
		object value = null;

		try
		{
			value = field.GetValue(instance);
		}
		catch
		{
			Logger.Log(fieldName + " get value failed!!");
		}

		return value;
	}

	private static string GetIndent(int depth)
	{
		string indent = string.Empty;
		// Each depth level adds four spaces, so depth 2 gives eight.
		for (int i = 0; i < depth; i++)
		{
			indent += "    ";
		}
		return indent;
	}

	private static string GetPropertyName(string name, bool isInsideCollection)
	{
		if (name == string.Empty) return string.Empty;
		if (isInsideCollection) return "/*" + name + "*/: ";
		return name + ": ";
	}

	private static string GetString(ASObject asObj, int depth)
	{
		string value = "{" + "\n";
		foreach (KeyValuePair<string, object> pair in asObj)
		{
			value += GetIndent(depth);
			value += GetPropertyName(pair.Key, false);
			value += GetString(pair.Value, depth) + "\n";
		}
		// The closing brace is indented one level less than the entries, so it lines up with the
		// line that opened the block.
		value += GetIndent(depth - 1) + "}";
		return value;
	}

	private static string GetString(int[] element, int depth)
	{
		string value = "[" + "\n";
		for (int i = 0; i < element.Length; i++)
		{
			value += GetIndent(depth);
			value += GetPropertyName(i.ToString(), true);
			value += GetString(element[i], depth) + "\n";
		}
		value += GetIndent(depth - 1) + "]";
		return value;
	}

	private static string GetString(object[] element, int depth)
	{
		string value = "[" + "\n";
		for (int i = 0; i < element.Length; i++)
		{
			value += GetIndent(depth);
			value += GetPropertyName(i.ToString(), true);
			value += GetString(element[i], depth) + "\n";
		}
		value += GetIndent(depth - 1) + "]";
		return value;
	}

	private static string GetString(string[] element, int depth)
	{
		string value = "[" + "\n";
		for (int i = 0; i < element.Length; i++)
		{
			value += GetIndent(depth);
			value += GetPropertyName(i.ToString(), true);
			value += GetString(element[i], depth) + "\n";
		}
		value += GetIndent(depth - 1) + "]";
		return value;
	}

	private static string GetString(object element, Type type, int depth)
	{
		string value = "{" + "\n";
		// Fields come from Helper.GetFields and are written in that order.
		IEnumerable<FieldInfo> fields = Helper.GetFields(type);

		foreach (FieldInfo field in fields)
		{
			value += GetIndent(depth);
			value += GetPropertyName(field.Name, false);
			value += GetString(field.GetValue(element), depth) + "\n";
		}
		value += GetIndent(depth - 1) + "}";
		return value;
	}

	public static string GetString(object element, int depth = 0)
	{
		return string.Empty;
	}
}
