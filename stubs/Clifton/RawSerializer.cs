// Stand-in for Clifton.Tools.Data's RawSerializer and RawDeserializer (binary values over a stream; the library is not here).
using System;
using System.IO;
using System.Text;

namespace Clifton.Tools.Data
{
	// Writes values one after another; a nullable value is a presence flag followed by the value when present.
	// The stream stays open: its owner closes it.
	public class RawSerializer : IDisposable
	{
		readonly BinaryWriter writer;

		public RawSerializer(Stream stream)
		{
			writer = new BinaryWriter(stream, Encoding.UTF8, true);
		}

		public void Serialize(int value) { writer.Write(value); }
		public void Serialize(uint value) { writer.Write(value); }
		public void Serialize(bool value) { writer.Write(value); }
		public void Serialize(long value) { writer.Write(value); }
		public void Serialize(string value) { writer.Write(value); }

		public void SerializeNullable(string value)
		{
			writer.Write(value != null);
			if (value != null) writer.Write(value);
		}

		public void SerializeNullable(bool? value)
		{
			writer.Write(value.HasValue);
			if (value.HasValue) writer.Write(value.Value);
		}

		public void SerializeNullable(int? value)
		{
			writer.Write(value.HasValue);
			if (value.HasValue) writer.Write(value.Value);
		}

		public void Dispose()
		{
			writer.Dispose();
		}
	}

	// Reads back, in the same order, what RawSerializer wrote.
	public class RawDeserializer : IDisposable
	{
		readonly BinaryReader reader;

		public RawDeserializer(Stream stream)
		{
			reader = new BinaryReader(stream, Encoding.UTF8, true);
		}

		public int DeserializeInt() { return reader.ReadInt32(); }
		public uint DeserializeUInt() { return reader.ReadUInt32(); }
		public bool DeserializeBool() { return reader.ReadBoolean(); }
		public long DeserializeLong() { return reader.ReadInt64(); }
		public string DeserializeString() { return reader.ReadString(); }

		public void DeserializeNullableTo(ref string value)
		{
			value = reader.ReadBoolean() ? reader.ReadString() : null;
		}

		public void DeserializeNullableTo(ref bool? value)
		{
			value = reader.ReadBoolean() ? reader.ReadBoolean() : (bool?)null;
		}

		public void DeserializeNullableTo(ref int? value)
		{
			value = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
