// Stand-in for DeltaDNA's MiniJSON: real JSON through the framework's JSON reader, giving MiniJSON's shapes
// (Dictionary<string, object>, List<object>, long, double, string, bool, null); unreadable text gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DeltaDNA.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json) || !Closed(json)) return null;
			try
			{
				using (var reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max))
					return Read(XElement.Load(reader));
			}
			catch (Exception) { return null; }
		}

		// The framework's reader lets the text end inside an object; MiniJSON reads that as malformed.
		static bool Closed(string json)
		{
			int depth = 0;
			bool inString = false;
			for (int i = 0; i < json.Length; i++)
			{
				char c = json[i];
				if (inString) { if (c == '\\') i++; else if (c == '"') inString = false; }
				else if (c == '"') inString = true;
				else if (c == '{' || c == '[') depth++;
				else if ((c == '}' || c == ']') && --depth == 0) return true;
			}
			return depth == 0;
		}

		static object Read(XElement e)
		{
			switch ((string)e.Attribute("type"))
			{
				case "object":
					var d = new Dictionary<string, object>();
					foreach (var c in e.Elements()) d[(string)c.Attribute("item") ?? c.Name.LocalName] = Read(c);
					return d;
				case "array": return e.Elements().Select(Read).ToList();
				case "number":
					return long.TryParse(e.Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l)
						? l : (object)double.Parse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
				case "boolean": return e.Value == "true";
				case "null": return null;
				default: return e.Value;
			}
		}

		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			switch (value)
			{
				case null: sb.Append("null"); break;
				case string s: WriteString(sb, s); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case IDictionary d:
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry kv in d)
					{
						if (!first) sb.Append(',');
						first = false;
						WriteString(sb, kv.Key.ToString());
						sb.Append(':');
						Write(sb, kv.Value);
					}
					sb.Append('}');
					break;
				case IList list:
					sb.Append('[');
					for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i]); }
					sb.Append(']');
					break;
				case Enum en: sb.Append(Convert.ToInt64(en, CultureInfo.InvariantCulture)); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double _: case decimal _: sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture)); break;
				case int _: case uint _: case long _: case ulong _: case short _: case ushort _: case byte _: case sbyte _:
					sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
				case char c: WriteString(sb, c.ToString()); break;
				default: WriteString(sb, value.ToString()); break;
			}
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
