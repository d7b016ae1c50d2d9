/*
 * Writes and reads a Bounds as six floats, center x, y, z then size x, y, z, so a Bounds saved
 * with Write is read back by ReadBounds.
 */
using System.IO;
using UnityEngine;

// Bounds in a level file: center then size, three floats each
public static class BinaryIOExtensions {
	/// <summary>
	/// Each Write(float) puts out 4 bytes, so a Bounds takes 24 bytes in all.
	/// </summary>
	public static void Write(this BinaryWriter writer, Bounds bounds) {
		Vector3 center = bounds.center;
		Vector3 size = bounds.size;
		writer.Write(center.x);
		writer.Write(center.y);
		writer.Write(center.z);
		writer.Write(size.x);
		writer.Write(size.y);
		writer.Write(size.z);
	}

	/// <summary>
	/// Reads the floats in the same order Write wrote them and overwrites the caller's Bounds
	/// through ref.
	/// </summary>
	public static void ReadBounds(this BinaryReader reader, ref Bounds bounds) {
		bounds.center = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		bounds.size = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
