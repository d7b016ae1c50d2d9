// Stand-in for Unity's UnityEngine.TextAsset (the engine is not here): a named block of bytes that the host registers.

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] content;

		public TextAsset(byte[] bytes) { content = (byte[])bytes.Clone(); }

		public byte[] bytes { get { return (byte[])content.Clone(); } }
	}
}
