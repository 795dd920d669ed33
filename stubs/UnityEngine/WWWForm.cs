// Stand-in for Unity's engine API: WWWForm, fields for a POST, sent URL-encoded, or as multipart
// form data once a file is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		sealed class Field
		{
			internal string name;
			internal byte[] value;
			internal string fileName;
			internal string mimeType;
		}

		readonly List<Field> m_Fields = new List<Field>();
		readonly string m_Boundary = "----------" + Guid.NewGuid().ToString("N");
		bool m_Multipart;

		public void AddField(string fieldName, string value)
		{
			// A null value becomes an empty field in this stub. Unity's WWWForm hands the value to
			// Encoding.GetBytes, which throws ArgumentNullException on null.
			m_Fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? ""), mimeType = "text/plain; charset=\"utf-8\"" });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_Multipart = true;
			m_Fields.Add(new Field { name = fieldName, value = contents, fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				var result = new Dictionary<string, string>();
				result["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data
		{
			get
			{
				if (!m_Multipart)
				{
					var pairs = new List<string>();
					foreach (Field part in m_Fields)
						pairs.Add(Escape(part.name) + "=" + Escape(Encoding.UTF8.GetString(part.value)));
					return Encoding.ASCII.GetBytes(string.Join("&", pairs.ToArray()));
				}
				using (var body = new MemoryStream())
				{
					foreach (Field part in m_Fields)
					{
						string disposition = "Content-Disposition: form-data; name=\"" + part.name + "\"";
						if (part.fileName != null)
							disposition += "; filename=\"" + part.fileName + "\"";
						Write(body, "--" + m_Boundary + "\r\nContent-Type: " + part.mimeType + "\r\n" + disposition + "\r\n\r\n");
						body.Write(part.value, 0, part.value.Length);
						Write(body, "\r\n");
					}
					Write(body, "--" + m_Boundary + "--\r\n");
					return body.ToArray();
				}
			}
		}

		// Form encoding of the UTF-8 bytes: letters, digits and -_.~ stay, a space becomes '+'.
		static string Escape(string text)
		{
			var escaped = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(text))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
					escaped.Append(c);
				else if (c == ' ')
					escaped.Append('+');
				else
					escaped.Append('%').Append(b.ToString("X2"));
			}
			return escaped.ToString();
		}

		static void Write(MemoryStream stream, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
