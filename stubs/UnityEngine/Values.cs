// Stand-in for Unity's value types Color, Color32, Rect, Bounds, LayerMask, AnimationCurve and Keyframe (the engine is not here).
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		/// <summary>
		/// Components are compared exactly here, so colours that differ by any rounding error count
		/// as unequal; Unity's Color operator == instead treats colours as equal when they lie
		/// within a small tolerance of each other.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override bool Equals(object other) { return other is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public struct Rect
	{
		float xPosition, yPosition, widthValue, heightValue;

		public Rect(float x, float y, float width, float height) { xPosition = x; yPosition = y; widthValue = width; heightValue = height; }

		public float x { get { return xPosition; } set { xPosition = value; } }
		public float y { get { return yPosition; } set { yPosition = value; } }
		public float width { get { return widthValue; } set { widthValue = value; } }
		public float height { get { return heightValue; } set { heightValue = value; } }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
		public bool Contains(Vector3 point) { return Contains((Vector2)point); }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		Vector3 centerValue, extentsValue;

		public Bounds(Vector3 center, Vector3 size) { centerValue = center; extentsValue = size * 0.5f; }

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public Vector3 size { get { return extentsValue * 2f; } set { extentsValue = value * 0.5f; } }
		public Vector3 min { get { return centerValue - extentsValue; } }
		public Vector3 max { get { return centerValue + extentsValue; } }

		public void SetMinMax(Vector3 min, Vector3 max) { extentsValue = (max - min) * 0.5f; centerValue = min + extentsValue; }
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
		public void Expand(Vector3 amount) { extentsValue += amount * 0.5f; }

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 lower = min, upper = max;
			return new Vector3(Mathf.Clamp(point.x, lower.x, upper.x), Mathf.Clamp(point.y, lower.y, upper.y), Mathf.Clamp(point.z, lower.z, upper.z));
		}

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", centerValue, extentsValue); }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the game's own, at fixed numbers
		static readonly string[] layerNames = new string[32];
		static LayerMask()
		{
			layerNames[0] = "Default";
			layerNames[1] = "TransparentFX";
			layerNames[2] = "Ignore Raycast";
			layerNames[4] = "Water";
			layerNames[5] = "UI";
			layerNames[8] = "PlayerWorld";
			layerNames[9] = "PlayerWorldBackground";
			layerNames[10] = "CannonAttractionLayer";
			layerNames[11] = "PortalAttractionLayer";
		}

		int mask;

		public static implicit operator int(LayerMask layerMask) { return layerMask.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; }

		public float time { get; set; }
		public float value { get; set; }
	}

	// Evaluates linearly between its keys (no tangents), holding the end values outside them.
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] keyframes;

		public AnimationCurve(params Keyframe[] keys)
		{
			keyframes = (Keyframe[])keys.Clone();
			Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
		}
		public AnimationCurve() : this(new Keyframe[0]) { }

		public float Evaluate(float time)
		{
			if (keyframes.Length == 0) return 0f;
			if (time <= keyframes[0].time) return keyframes[0].value;
			for (int i = 1; i < keyframes.Length; i++)
			{
				if (time <= keyframes[i].time)
				{
					Keyframe from = keyframes[i - 1], to = keyframes[i];
					float span = to.time - from.time;
					return span <= 0f ? to.value : from.value + (to.value - from.value) * (time - from.time) / span;
				}
			}
			return keyframes[keyframes.Length - 1].value;
		}
	}
}
