// Stand-in for Unity's engine API: TextAsset, a text or binary file loaded through Resources.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}
}
