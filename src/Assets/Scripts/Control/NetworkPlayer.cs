/*
 * Runs on each networked car and keeps its name, body color, lap count, chosen track, lap total
 * and race-started flag in UNET SyncVars, whose hooks apply each value to the scene. Start wires
 * the local player to the follow cameras and sends its name and color to the server by Command. It
 * then replays every hook with the current values, so a car that joins late shows the existing
 * state. In Update the server mirrors lap counts and the host's player spreads the track name and
 * started flag. The public Pista* methods are lobby actions that edit Principal's static state and
 * then apply it through the same hooks.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkPlayer : NetworkBehaviour
{
	[SyncVar(hook = "OnChangePlayerName")]
	public string syncPlayerName = string.Empty;

	[SyncVar(hook = "OnChangePlayerColor")]
	public string syncPlayerColor = string.Empty;

	[SyncVar(hook = "OnChangePlayerVoltas")]
	public int syncPlayerVoltas;

	[SyncVar(hook = "OnChangeNomePista")]
	public string syncNomePista = string.Empty;

	[SyncVar(hook = "OnChangeVoltasPista")]
	public int syncVoltasPista;

	[SyncVar(hook = "OnChangeStartGame")]
	public bool syncGameStarted;

	private Camera cameraPrincipal;

	private Camera cameraNetwork;

	private Camera cameraMapa;

	public Color color;

	private GameObject telaMultiplayer;

	private void Start()
	{
		// Parenting to the scene's pista object makes the car move and scale with the track root.
		transform.SetParent(GameObject.Find("pista").transform);
		cameraPrincipal = Camera.main;
		cameraNetwork = GameObject.Find("CameraNetwork").GetComponent<Camera>();
		cameraMapa = GameObject.Find("CameraMapa").GetComponent<Camera>();
		telaMultiplayer = cameraNetwork.transform.Find("multiplayer").gameObject;
		if (isLocalPlayer)
		{
			GetComponent<MoveCar>().isPrincipal = true;
			GetComponent<AudioListener>().enabled = true;
			// Commands run on the server, and only the local player has authority to send them, so
			// each client reports just its own name and color.
			CmdSetPlayerName(Principal.nomePrincipal);
			CmdSetPlayerColor(ColorUtility.ToHtmlStringRGB(Principal.corPrincipal));
			cameraPrincipal.GetComponent<CameraSmoothFollow>().target = transform;
			cameraMapa.GetComponent<CameraSmoothFollow>().target = transform;
			// The player's own floating name label is hidden on its own screen; other players
			// still see it.
			transform.Find("PlayerName").GetComponent<MeshRenderer>().enabled = false;
		}
		// Hooks fire only on later changes, so the values that came with the spawned object are
		// applied once here by hand.
		OnChangePlayerColor(syncPlayerColor);
		OnChangePlayerName(syncPlayerName);
		OnChangePlayerVoltas(syncPlayerVoltas);
		OnChangeNomePista(syncNomePista);
		// A zero lap total is treated as not yet set, so Principal.voltas and the label keep their
		// current values.
		if (syncVoltasPista > 0)
		{
			OnChangeVoltasPista(syncVoltasPista);
		}
		if (isLocalPlayer)
		{
			// Only the local player's copy switches cameras and starts the race; OnChangeStartGame
			// returns early for the others anyway.
			OnChangeStartGame(syncGameStarted);
		}
	}

	private void Update()
	{
		// The host picks the track on the first frame its name is still empty, for example nPista
		// 2 gives nomesPistas[2].
		if (isServer && isLocalPlayer && string.IsNullOrEmpty(syncNomePista))
		{
			syncNomePista = Principal.nomesPistas[Principal.nPista];
			OnChangeNomePista(syncNomePista);
		}
		// The host keeps copying the started flag onto every car, so a car that joins mid-race is
		// switched to racing too.
		if (isServer && isLocalPlayer && syncGameStarted)
		{
			foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
			{
				NetworkPlayer networkPlayer = carro.GetComponents<NetworkPlayer>()[0];
				if (!networkPlayer.syncGameStarted)
				{
					networkPlayer.syncGameStarted = true;
				}
			}
		}
		if (isServer)
		{
			// The server owns lap counts; remote copies on clients receive them through
			// OnChangePlayerVoltas.
			int voltas = GetComponent<ContaVoltas>().voltas;
			if (syncPlayerVoltas != voltas)
			{
				syncPlayerVoltas = voltas;
			}
		}
	}

	[Command]
	private void CmdSetPlayerColor(string rgb)
	{
		syncPlayerColor = rgb;
		OnChangePlayerColor(rgb);
	}

	private void OnChangePlayerColor(string rgb)
	{
		// With a UNET hook the field is not assigned automatically, so each hook stores the new
		// value itself.
		syncPlayerColor = rgb;
		// The synced string is hex RGB without a leading '#', for example "FF0000" is parsed as
		// "#FF0000".
		ColorUtility.TryParseHtmlString("#" + rgb, out color);
		MeshRenderer meshRenderer = transform.Find("f1carroCap").Find("Carro").GetComponent<MeshRenderer>();
		Shader shader = meshRenderer.material.shader;
		// Each call builds a new material on the body's current shader and assigns it, so the body
		// shows only the parsed color.
		Material material = new Material(shader);
		material.name = "temp";
		material.color = color;
		meshRenderer.material = material;
	}

	private void OnChangePlayerVoltas(int voltas)
	{
		// The server and the local player count laps themselves; only remote cars on a client take
		// the synced value.
		if (!isServer && !isLocalPlayer)
		{
			GetComponent<ContaVoltas>().voltas = voltas;
		}
	}

	[Command]
	private void CmdSetPlayerName(string name)
	{
		syncPlayerName = name;
	}

	private void OnChangePlayerName(string name)
	{
		syncPlayerName = name;
		transform.Find("PlayerName").GetComponent<TextMesh>().text = name;
	}

	public void OnMoveTo(Vector3 newPosition)
	{
		transform.position = newPosition;
	}

	public void OnRotateTo(Quaternion newRotation)
	{
		transform.rotation = newRotation;
	}

	/// <summary>
	/// Clears the lap counter and both crossing flags, ends bot control and halts the car. Only the
	/// server writes the SyncVar, because SyncVars flow from server to clients.
	/// </summary>
	public void ResetVoltas(GameObject carro)
	{
		ContaVoltas contaVoltas = carro.GetComponent<ContaVoltas>();
		contaVoltas.voltas = 0;
		contaVoltas.passouAntes = false;
		contaVoltas.passouDepois = false;
		MoveCar moveCar = carro.GetComponent<MoveCar>();
		moveCar.isBot = false;
		moveCar.stopImediately();
		if (isServer)
		{
			carro.GetComponent<NetworkPlayer>().syncPlayerVoltas = 0;
		}
	}

	public void ResetVoltasAll()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			ResetVoltas(carro);
		}
	}

	/// <summary>
	/// An empty name is ignored, so the initial empty SyncVar does not wipe the loaded track.
	/// </summary>
	private void OnChangeNomePista(string nome)
	{
		if (string.IsNullOrEmpty(nome))
		{
			return;
		}
		GameObject network_pista = GameObject.Find("network_pista");
		GameObject pista = GameObject.Find("pista");
		GameObject.Find("nome_pista").GetComponent<TextMesh>().text = nome;
		// All old track pieces are destroyed first, and the track is then loaded into both
		// network_pista and pista.
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("peca-pista"))
		{
			Object.Destroy(obj);
		}
		Pista.carregaPista(network_pista, nome);
		Pista.carregaPista(pista, nome);
		Util.SetLayerRecursively(network_pista, network_pista.layer);
		// The scale fits the grid into 7 rows and 8 columns and keeps the smaller factor. For
		// example, 14 rows and 10 columns give 0.5 and 0.8, and 0.5 × 0.012 = 0.006.
		float escalaLinhas = 7f / Pista.rows;
		float escalaColunas = 8f / Pista.cols;
		float escala = escalaLinhas;
		if (escala > escalaColunas)
		{
			escala = escalaColunas;
		}
		escala *= 0.012f;
		network_pista.transform.localScale = new Vector3(escala, escala, escala);
		// Start markers 1 to 10 take Pista.Posicao entries from index 1 onward and face
		// Pista.iniDir.
		posiciona("startPos (1)", 1);
		posiciona("startPos (2)", 2);
		posiciona("startPos (3)", 3);
		posiciona("startPos (4)", 4);
		posiciona("startPos (5)", 5);
		posiciona("startPos (6)", 6);
		posiciona("startPos (7)", 7);
		posiciona("startPos (8)", 8);
		posiciona("startPos (9)", 9);
		posiciona("startPos (10)", 10);
		posicionaPlayer();
	}

	private void OnChangeVoltasPista(int voltas)
	{
		// Only the server may write the SyncVar. Every caller still updates Principal.voltas and
		// the lap text locally.
		if (isServer)
		{
			syncVoltasPista = voltas;
		}
		Principal.voltas = voltas;
		telaMultiplayer.transform.Find("voltas").GetComponent<TextMesh>().text = string.Empty + voltas;
	}

	private void OnChangeStartGame(bool val)
	{
		// Cameras are looked up again by name on every call, using MainCamera here instead of
		// Camera.main.
		cameraPrincipal = GameObject.Find("MainCamera").GetComponent<Camera>();
		cameraNetwork = GameObject.Find("CameraNetwork").GetComponent<Camera>();
		cameraMapa = GameObject.Find("CameraMapa").GetComponent<Camera>();
		syncGameStarted = val;
		if (!isLocalPlayer)
		{
			return;
		}
		// On start the race cameras replace the lobby camera and the cars are placed. The host
		// resets every car's laps, a client only its own, and then Principal starts the race.
		if (syncGameStarted)
		{
			cameraNetwork.enabled = false;
			cameraPrincipal.enabled = true;
			cameraMapa.enabled = true;
			posicionaPlayer();
			if (isServer)
			{
				ResetVoltasAll();
			}
			else
			{
				ResetVoltas(gameObject);
			}
			Principal.getInstance().Iniciar();
		}
		else
		{
			// On stop the race is marked as not counting and the view goes back to the lobby
			// camera.
			Principal.Valendo = false;
			cameraPrincipal.enabled = false;
			cameraNetwork.enabled = true;
			cameraMapa.enabled = false;
		}
	}

	private void posiciona(string nomePosicao, int pos)
	{
		Transform startPos = GameObject.Find("pista").transform.Find(nomePosicao);
		startPos.localPosition = Pista.Posicao[pos];
		Util.setEulerAngleY(startPos, Pista.iniDir);
	}

	private void posicionaPlayer()
	{
		GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
		GameObject[] startPos = GameObject.FindGameObjectsWithTag("start-pos");
		int pos = 0;
		// Cars take Posicao[1], Posicao[2] and so on, in the order FindGameObjectsWithTag returns
		// them.
		foreach (GameObject carro in carros)
		{
			pos++;
			carro.transform.position = Pista.Posicao[pos];
			Util.setEulerAngleY(carro.transform, Pista.iniDir);
		}
	}

	/// <summary>
	/// Steps back and wraps, so index -1 becomes the last track. The name list is loaded lazily on
	/// first use.
	/// </summary>
	public void PistaAnterior()
	{
		Principal.nPista--;
		if (Principal.nomesPistas == null)
		{
			Principal.nomesPistas = Pista.getNomesPistas();
		}
		if (Principal.nPista < 0)
		{
			Principal.nPista = Principal.nomesPistas.Length - 1;
		}
		syncNomePista = Principal.nomesPistas[Principal.nPista];
		OnChangeNomePista(syncNomePista);
	}

	/// <summary>
	/// Steps forward and wraps past the last track back to 0.
	/// </summary>
	public void PistaProxima()
	{
		Principal.nPista++;
		if (Principal.nomesPistas == null)
		{
			Principal.nomesPistas = Pista.getNomesPistas();
		}
		if (Principal.nPista >= Principal.nomesPistas.Length)
		{
			Principal.nPista = 0;
		}
		syncNomePista = Principal.nomesPistas[Principal.nPista];
		OnChangeNomePista(syncNomePista);
	}

	/// <summary>
	/// Lap totals are clamped to 1 through 8; for example 8 goes up to 9 and is set back to 8.
	/// </summary>
	public void PistaVoltasMais()
	{
		Principal.voltas++;
		if (Principal.voltas > 8)
		{
			Principal.voltas = 8;
		}
		OnChangeVoltasPista(Principal.voltas);
	}

	public void PistaVoltasMenos()
	{
		Principal.voltas--;
		if (Principal.voltas < 1)
		{
			Principal.voltas = 1;
		}
		OnChangeVoltasPista(Principal.voltas);
	}

	/// <summary>
	/// Does nothing once started. Otherwise it starts the race locally, then sets the flag on every
	/// car so clients follow.
	/// </summary>
	public void PistaOk()
	{
		if (!syncGameStarted)
		{
			OnChangeStartGame(true);
			foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
			{
				carro.GetComponent<NetworkPlayer>().syncGameStarted = true;
			}
		}
	}

	/// <summary>
	/// A client leaves by stopping its network client. The host stops the race on every car and
	/// reloads the current track to reset pieces and positions.
	/// </summary>
	public void PistaStop()
	{
		if (!isServer)
		{
			NetworkStopClient();
		}
		else if (syncGameStarted)
		{
			OnChangeStartGame(false);
			foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
			{
				carro.GetComponent<NetworkPlayer>().syncGameStarted = false;
			}
			OnChangeNomePista(syncNomePista);
		}
	}

	private void NetworkStopClient()
	{
		GameObject.Find("NetworkManager").GetComponent<NetworkManager>().StopClient();
	}

	/// <summary>
	/// Returns the host's own player, the one that is both server and local, or null if there is
	/// none.
	/// </summary>
	public static NetworkPlayer getNetworkServerPlayer()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			NetworkPlayer networkPlayer = carro.GetComponents<NetworkPlayer>()[0];
			if (networkPlayer.isServer && networkPlayer.isLocalPlayer)
			{
				return networkPlayer;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns this instance's local player, or null before it has spawned.
	/// </summary>
	public static NetworkPlayer getNetworkLocalPlayer()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			NetworkPlayer networkPlayer = carro.GetComponents<NetworkPlayer>()[0];
			if (networkPlayer.isLocalPlayer)
			{
				return networkPlayer;
			}
		}
		return null;
	}
}
