// Stand-in for Unity (UnityEngine.SceneManagement and UnityEngine.Networking, UNet): one process, no
// connections. SyncVar hooks are not called, as for UNet's host; a [Command] runs where it is called.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		private static Scene ativa;
		public static Scene GetActiveScene() { return ativa; }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			GameObject.todos.Clear();
			ativa = new Scene { name = sceneName };
		}
	}
}

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute
	{
		public string hook;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute { }

	public class NetworkBehaviour : MonoBehaviour
	{
		// a parte do motor diz de quem é o jogador, como a camada de rede faria
		public bool isServer;
		public bool isLocalPlayer;
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public string networkAddress = "localhost";
		public int numPlayers;
		// como foi iniciado
		public bool servidor;
		public bool cliente;

		private void Awake() { singleton = this; }
		public void StartHost() { servidor = true; cliente = true; }
		public void StartServer() { servidor = true; }
		public void StartClient() { cliente = true; }
		public void StopClient() { cliente = false; }
	}
}
