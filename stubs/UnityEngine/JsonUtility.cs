// Stand-in for Unity's JsonUtility.ToJson: public fields of serializable objects written as JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private const int MAX_DEPTH = 10;

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return string.Empty;
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}

		private static bool IsSerialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray) return IsSerialized(t.GetElementType());
			// Structs other than enums and primitives fail this test, so a field such as a Vector3
			// is left out, whereas Unity writes it as a nested object.
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
		{
			sb.Append('{');
			bool first = true;
			// Only public fields are read, whereas Unity also writes private fields marked
			// SerializeField.
			foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (!IsSerialized(f.FieldType) || (depth >= MAX_DEPTH && f.FieldType.IsClass && f.FieldType != typeof(string))) continue;
				if (!first) sb.Append(',');
				first = false;
				NewLine(sb, pretty, depth + 1);
				sb.Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
			}
			if (!first) NewLine(sb, pretty, depth);
			sb.Append('}');
		}

		private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
		{
			if (type == typeof(string)) {
				WriteString(sb, (string)value ?? string.Empty);
			} else if (type == typeof(bool)) {
				sb.Append((bool)value ? "true" : "false");
			} else if (type.IsEnum) {
				sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			} else if (type.IsPrimitive) {
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			} else if (type.IsArray) {
				sb.Append('[');
				IList list = (IList)value ?? new object[0];
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) sb.Append(',');
					NewLine(sb, pretty, depth + 1);
					WriteValue(sb, list[i], type.GetElementType(), pretty, depth + 1);
				}
				if (list.Count > 0) NewLine(sb, pretty, depth);
				sb.Append(']');
			} else {
				WriteObject(sb, value ?? Activator.CreateInstance(type), pretty, depth);
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		private static void NewLine(StringBuilder sb, bool pretty, int depth)
		{
			if (pretty) sb.Append('\n').Append(' ', depth * 4);
		}
	}
}
