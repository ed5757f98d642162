// The engine's part (Unity is not rebuilt): opens the menu as its buttons would, lays out the network scene
// that the scripts look up by name and tag, spawns the players once the NetworkManager has started, as the
// network layer would, and runs Awake, Start, then frames (Update, FixedUpdate, LateUpdate, OnGUI).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Each instance is one run: Quadro is the frame loop, Executa turns an input line into frames, and
/// Tela reads the results back by object names and paths.
/// </summary>
public class Cena
{
	public const string CENA_REDE = "Network";
	/// <summary>
	/// Holds the objects that have had Awake and Start; because HashSet.Add returns true only on
	/// first insertion, Quadro can use it to pick out new objects.
	/// </summary>
	private readonly HashSet<GameObject> iniciados = new HashSet<GameObject>();
	private readonly bool dedicado;
	/// <summary>
	/// Set once the car exists, so only one car is made per run, however many frames pass.
	/// </summary>
	private bool jogadoresCriados;

	public Cena(string modo, string endereco = null)
	{
		// The scene list, the held keys and the network flags are static, so they are cleared
		// first to keep an earlier Cena from leaking into this one.
		GameObject.todos.Clear();
		Input.teclas.Clear();
		NetworkEventos.isServer = NetworkEventos.isClient = false;
		dedicado = modo == "dedicated";
		// Without dedicated mode, a menu object stands in for the buttons: client goes through
		// ChangeServer and ConnectClient, and any other mode goes through CreateServer.
		if (!dedicado) {
			NetworkEventos menu = Novo("Menu", null, typeof(NetworkEventos)).GetComponent<NetworkEventos>();
			menu.networkSceneName = CENA_REDE;
			if (modo == "client") {
				menu.ChangeServer(endereco);
				menu.ConnectClient();
			} else {
				menu.CreateServer();
			}
		}
		// The network scene is built when the run is dedicated, or when the menu calls left the
		// Network scene active.
		if (dedicado || SceneManager.GetActiveScene().name == CENA_REDE) {
			MontaCenaRede();
		}
		// The car is made in the first frame after that frame's Awake/Start pass, so it gets its
		// own Awake and Start only in the second frame; both frames run before the first screen is
		// printed.
		Quadro();
		Quadro();
	}

	/// <summary>
	/// The object joins the scene list in its constructor, and its components are added in the
	/// given order; no Awake is sent here, because Quadro sends it later.
	/// </summary>
	public static GameObject Novo(string nome, Transform pai, params Type[] componentes)
	{
		GameObject obj = new GameObject(nome);
		obj.transform.SetParent(pai);
		foreach (Type tipo in componentes) {
			obj.AddComponent(tipo);
		}
		return obj;
	}

	private void MontaCenaRede()
	{
		Transform pista = Novo("pista", null).transform;
		for (int i = 1; i <= 10; i++) {
			Novo("startPos (" + i + ")", pista).tag = "start-pos";
		}
		Novo("network_pista", null);
		Novo("nome_pista", null, typeof(TextMesh));
		GameObject camera = Novo("MainCamera", null, typeof(Camera), typeof(CameraSmoothFollow));
		camera.tag = "MainCamera";
		// The inner call runs first, building MainCamera/velocimetro/vel, the path Tela reads the
		// speed from.
		Novo("vel", Novo("velocimetro", camera.transform, typeof(MeshRenderer)).transform, typeof(TextMesh));
		Transform status = Novo("status", camera.transform).transform;
		foreach (string nome in new[] { "voltas", "tempo", "posicao" }) {
			Novo(nome, status, typeof(TextMesh));
		}
		Novo("Mensagens", camera.transform, typeof(MeshRenderer));
		// Builds CameraNetwork/multiplayer/voltas, which Tela reads as the lobby lap count.
		Novo("voltas", Novo("multiplayer", Novo("CameraNetwork", null, typeof(Camera)).transform).transform, typeof(TextMesh));
		Novo("CameraMapa", null, typeof(Camera), typeof(CameraSmoothFollow));
		Novo("NetworkManager", null, typeof(NetworkManager));
		NetworkStartScene inicio = Novo("Principal", null, typeof(Principal), typeof(NetworkStartScene), typeof(NetworkServerDedicated)).GetComponent<NetworkStartScene>();
		// In a dedicated run, both flags are true; otherwise both stay false.
		inicio.StartAsServer = inicio.StartAsDedicatedServer = dedicado;
		// Each button object is named after its type, so Executa can click it by that name.
		foreach (Type botao in new[] { typeof(network_pista_anterior), typeof(network_pista_proxima), typeof(network_pista_voltas_mais),
			typeof(network_pista_voltas_menos), typeof(network_server_ok), typeof(NetworkSair) }) {
			Novo(botao.Name, null, botao);
		}
	}

	// o carro de um jogador, como o prefab da rede o traz
	public GameObject CriaCarro(bool local, bool servidor)
	{
		// Components keep this order, so the second AudioSource added becomes the skid sound
		// below.
		GameObject carro = Novo("carro", null, typeof(NetworkPlayer), typeof(MoveCar), typeof(WheelCar), typeof(ContaVoltas),
			typeof(Rigidbody), typeof(AudioListener), typeof(AudioSource), typeof(AudioSource));
		carro.tag = "carro";
		NetworkPlayer jogador = carro.GetComponent<NetworkPlayer>();
		jogador.isLocalPlayer = local;
		jogador.isServer = servidor;
		carro.GetComponent<AudioListener>().enabled = false;
		WheelCar rodas = carro.GetComponent<WheelCar>();
		foreach (string roda in new[] { "rearWheel1", "rearWheel2", "frontWheel1", "frontWheel2" }) {
			// Fields are set by reflection on their names, which must match WheelCar's public
			// fields; each field gets a child object holding its own WheelCollider.
			typeof(WheelCar).GetField(roda).SetValue(rodas, Novo(roda, carro.transform, typeof(WheelCollider)).GetComponent<WheelCollider>());
		}
		MoveCar move = carro.GetComponent<MoveCar>();
		move.scrWeel = rodas;
		move.derrapaSom = carro.GetComponents<AudioSource>()[1];
		Novo("PlayerName", carro.transform, typeof(TextMesh), typeof(MeshRenderer));
		Novo("Carro", Novo("f1carroCap", carro.transform).transform, typeof(MeshRenderer));
		// Players are counted only when this side is a server.
		if (servidor) {
			NetworkManager.singleton.numPlayers++;
		}
		return carro;
	}

	public void Quadro()
	{
		// iniciados.Add both filters and records: it is true only for objects not seen before, and
		// ToArray makes it run once, in creation order. All of them get Awake before any gets
		// Start.
		GameObject[] novos = GameObject.todos.Where(iniciados.Add).ToArray();
		foreach (GameObject o in novos) { o.SendMessage("Awake"); }
		foreach (GameObject o in novos) { o.SendMessage("Start"); }
		NetworkManager rede = NetworkManager.singleton;
		// This is checked after the Start calls, so the network must have been started by one of
		// them; the car is then made once, and it is local unless the run is dedicated.
		if (!jogadoresCriados && rede != null && (rede.servidor || rede.cliente)) {
			jogadoresCriados = true;
			CriaCarro(!dedicado, rede.servidor);
		}
		foreach (string mensagem in new[] { "Update", "FixedUpdate", "LateUpdate", "OnGUI" }) {
			// Labels are cleared before each message, so after the loop they hold only what OnGUI
			// drew, which Tela prints.
			GUI.rotulos.Clear();
			// Objects created during these messages are not yet in iniciados and wait for the next
			// frame; inactive objects get no message.
			foreach (GameObject o in GameObject.todos.Where(iniciados.Contains).ToArray()) {
				if (o.activeSelf) { o.SendMessage(mensagem); }
			}
		}
	}

	// um objeto da cena é clicado, uma tecla fica segura um quadro, ou "wait N" corre N segundos de quadros
	public void Executa(string linha)
	{
		// The lookup comes before the key check, so a line that names both an active object and a
		// key clicks the object.
		GameObject objeto = GameObject.Find(linha);
		if (linha.StartsWith("wait ")) {
			// Fifty frames per simulated second, each after a 20 ms sleep: wait 1.5 gives 75
			// frames, and wait 0.01 truncates to none. The number takes a dot as its decimal
			// point.
			for (int i = (int)(50 * double.Parse(linha.Substring(5), CultureInfo.InvariantCulture)); i > 0; i--) {
				Thread.Sleep(20);
				Quadro();
			}
		} else if (objeto != null) {
			objeto.SendMessage("OnMouseUp");
			Quadro();
		} else if (Enum.GetNames(typeof(KeyCode)).Contains(linha)) {
			KeyCode tecla = (KeyCode)Enum.Parse(typeof(KeyCode), linha);
			// The key is held for exactly that one frame.
			Input.teclas.Add(tecla);
			Quadro();
			Input.teclas.Remove(tecla);
		} else {
			// Program catches this and prints the message.
			throw new ArgumentException("no scene object or key named '" + linha + "'");
		}
	}

	/// <summary>
	/// The transform must carry a TextMesh, or this throws.
	/// </summary>
	private static string Texto(Transform t) { return t.GetComponent<TextMesh>().text; }

	/// <summary>
	/// Needs the objects MontaCenaRede built and a NetworkManager that has run Awake; otherwise the
	/// lookups throw.
	/// </summary>
	public string Tela()
	{
		StringBuilder s = new StringBuilder();
		NetworkManager rede = NetworkManager.singleton;
		// Server and client together show as host, client alone shows with its address, and
		// neither shows as stopped.
		s.AppendLine("network: " + (rede.servidor ? (rede.cliente ? "host" : "server") : rede.cliente ? "client at " + rede.networkAddress : "stopped")
			+ ", players " + rede.numPlayers);
		s.AppendLine("cameras on: " + string.Join(", ", GameObject.todos.Where(o => o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled).Select(o => o.name)));
		// Counts only direct children of pista tagged peca-pista, so the ten start positions are
		// not included.
		int pecas = GameObject.Find("pista").transform.Cast<Transform>().Count(t => t.gameObject.tag == "peca-pista");
		s.AppendLine("track: " + Texto(GameObject.Find("nome_pista").transform) + " (" + pecas + " pieces under pista), lobby laps: "
			+ Texto(GameObject.Find("CameraNetwork").transform.Find("multiplayer").Find("voltas")));
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro")) {
			WheelCar rodas = carro.GetComponent<WheelCar>();
			s.AppendLine("car '" + Texto(carro.transform.Find("PlayerName")) + "' #" + ColorUtility.ToHtmlStringRGB(carro.transform.Find("f1carroCap").Find("Carro").GetComponent<MeshRenderer>().material.color)
				+ " at " + carro.transform.position + " heading " + carro.transform.eulerAngles.y + ", wheels: motor " + rodas.rearWheel1.motorTorque
				+ " brake " + rodas.rearWheel1.brakeTorque + " steer " + rodas.frontWheel1.steerAngle);
		}
		// The HUD line appears only when there is an enabled main camera and the last OnGUI pass
		// drew labels.
		if (Camera.main != null && GUI.rotulos.Count > 0) {
			Transform status = Camera.main.transform.Find("status");
			Transform mensagens = Camera.main.transform.Find("Mensagens");
			s.AppendLine("hud: speed " + Texto(Camera.main.transform.Find("velocimetro").Find("vel")) + ", laps " + Texto(status.Find("voltas"))
				+ ", time " + Texto(status.Find("tempo")) + ", place " + Texto(status.Find("posicao"))
				+ ", message " + (mensagens.gameObject.activeSelf ? mensagens.GetComponent<MeshRenderer>().material.name : "none")
				+ " | " + string.Join(" | ", GUI.rotulos));
		}
		s.Append("server state: " + GameObject.Find("Principal").GetComponent<NetworkServerDedicated>().Estado);
		return s.ToString();
	}
}
