// Stand-in for Unity (UnityEngine): input, preferences, GUI, screen, resources and log. The engine's part
// (the example) sets what the player holds; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Escape, Space, R, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input
	{
		// teclas seguras e acelerómetro, postos pela parte do motor
		public static readonly HashSet<KeyCode> teclas = new HashSet<KeyCode>();
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) { return teclas.Contains(key); }

		// os eixos de Unity por omissão: as setas
		public static float GetAxis(string axisName)
		{
			// Unlike Unity, which smooths keyboard axes and throws on an axis name it does not
			// know, this stub gives only -1, 0 or 1 and reads any other name as vertical.
			if (axisName == "Horizontal") { return Eixo(KeyCode.RightArrow, KeyCode.LeftArrow); }
			return Eixo(KeyCode.UpArrow, KeyCode.DownArrow);
		}
		private static float Eixo(KeyCode mais, KeyCode menos) { return (GetKey(mais) ? 1 : 0) - (GetKey(menos) ? 1 : 0); }
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> valores = new Dictionary<string, object>();
		public static void SetString(string key, string value) { valores[key] = value; }
		public static void SetInt(string key, int value) { valores[key] = value; }
		public static string GetString(string key) { object v; return valores.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
		public static int GetInt(string key) { object v; return valores.TryGetValue(key, out v) && v is int ? (int)v : 0; }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
	}

	public static class GUI
	{
		// onde o jogador toca o ecrã (null: não toca) e os textos escritos neste quadro
		public static Vector3? ponteiro;
		public static readonly List<string> rotulos = new List<string>();

		public static void Label(Rect position, string text) { rotulos.Add(text); }
		public static bool RepeatButton(Rect position, string text) { return ponteiro.HasValue && position.Contains(ponteiro.Value); }
	}

	public static class Resources
	{
		private static string Pasta { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

		// TextAsset: o ficheiro .txt sob Assets/Resources; Material: um marcador em branco com o nome do caminho
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(TextAsset)) { return (T)(Object)new Material(null) { name = path }; }
			string arquivo = Path.Combine(Pasta, path + ".txt");
			if (!File.Exists(arquivo)) { return null; }
			return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(arquivo) };
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Directory.GetFiles(Path.Combine(Pasta, path)).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load<T>(path + "/" + Path.GetFileNameWithoutExtension(f))).ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}
}
