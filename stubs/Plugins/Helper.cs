// Replaces the reflection helpers of the native plug-in WP.Plugins (class Helper).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WP.Plugins
{
	/// <summary>
	/// Reflection lookups on public instance members, as the table loader and ObjectHelper use them.
	/// </summary>
	public static class Helper
	{
		public static FieldInfo GetField(Type type, string name)
		{
			return type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
		}

		// Public instance fields in declaration order, base class fields first: the first one is the
		// row key of a data table.
		public static IEnumerable<FieldInfo> GetFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
			{
				FieldInfo[] declared = current.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				fields.InsertRange(0, declared.OrderBy(field => field.MetadataToken));
			}
			return fields;
		}

		public static MethodInfo GetMethod(Type type, string name)
		{
			return type.GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
		}

		// The index-th type argument of the type or of its nearest generic base (e.g. T of a List<T>).
		public static Type GetGenericArgument(Type type, int index)
		{
			for (Type current = type; current != null; current = current.BaseType)
			{
				if (current.IsGenericType)
				{
					return current.GetGenericArguments()[index];
				}
			}
			return null;
		}
	}
}
