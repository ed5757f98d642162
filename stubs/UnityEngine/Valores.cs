// Stand-in for Unity (UnityEngine): vectors, rotations, colours and rectangles, in their plainest form.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Unlike Unity's Vector3.Lerp, t is not clamped to 0..1.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	// a rotação guarda os ângulos de Euler; compor rotações soma-os
	public struct Quaternion
	{
		private Vector3 angulos;
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { angulos = euler }; }
		public Vector3 eulerAngles { get { return new Vector3(Grau(angulos.x), Grau(angulos.y), Grau(angulos.z)); } }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.angulos + b.angulos); }
		private static float Grau(float a) { return ((a % 360) + 360) % 360; }
	}

	public struct Color
	{
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public static class ColorUtility
	{
		public static string ToHtmlStringRGB(Color c)
		{
			return ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
		}

		/// <summary>
		/// Whatever follows the first character is read as one hex number with red in its top byte,
		/// so #RRGGBB works but short or alpha forms give other colours; Unity parses those forms
		/// and colour names.
		/// </summary>
		public static bool TryParseHtmlString(string html, out Color color)
		{
			color = new Color();
			int rgb;
			if (!int.TryParse(html.Substring(1), NumberStyles.HexNumber, null, out rgb)) { return false; }
			color = new Color((rgb >> 16) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
			return true;
		}
	}

	public static class Mathf
	{
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static int Abs(int value) { return Math.Abs(value); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector3 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}
}
