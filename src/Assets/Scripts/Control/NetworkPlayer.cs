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
		GameObject gameObject = GameObject.Find("pista");
		base.transform.SetParent(gameObject.transform);
		cameraPrincipal = Camera.main;
		cameraNetwork = GameObject.Find("CameraNetwork").GetComponent<Camera>();
		cameraMapa = GameObject.Find("CameraMapa").GetComponent<Camera>();
		telaMultiplayer = cameraNetwork.transform.Find("multiplayer").gameObject;
		if (isLocalPlayer)
		{
			MoveCar component = base.gameObject.GetComponent<MoveCar>();
			component.isPrincipal = true;
			GetComponent<AudioListener>().enabled = true;
			CmdSetPlayerName(Principal.nomePrincipal);
			CmdSetPlayerColor(ColorUtility.ToHtmlStringRGB(Principal.corPrincipal));
			cameraPrincipal.GetComponent<CameraSmoothFollow>().target = base.gameObject.transform;
			cameraMapa.GetComponent<CameraSmoothFollow>().target = base.gameObject.transform;
			Transform transform = base.transform.Find("PlayerName");
			MeshRenderer component2 = transform.GetComponent<MeshRenderer>();
			component2.enabled = false;
		}
		OnChangePlayerColor(syncPlayerColor);
		OnChangePlayerName(syncPlayerName);
		OnChangePlayerVoltas(syncPlayerVoltas);
		OnChangeNomePista(syncNomePista);
		if (syncVoltasPista > 0)
		{
			OnChangeVoltasPista(syncVoltasPista);
		}
		if (isLocalPlayer)
		{
			OnChangeStartGame(syncGameStarted);
		}
	}

	private void Update()
	{
		if (isServer && isLocalPlayer && string.IsNullOrEmpty(syncNomePista))
		{
			syncNomePista = Principal.nomesPistas[Principal.nPista];
			OnChangeNomePista(syncNomePista);
		}
		if (isServer && isLocalPlayer && syncGameStarted)
		{
			GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
			foreach (GameObject gameObject in array)
			{
				NetworkPlayer networkPlayer = gameObject.GetComponents<NetworkPlayer>()[0];
				if (!networkPlayer.syncGameStarted)
				{
					networkPlayer.syncGameStarted = true;
				}
			}
		}
		if (isServer)
		{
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
		syncPlayerColor = rgb;
		ColorUtility.TryParseHtmlString("#" + rgb, out color);
		Transform transform = base.transform.Find("f1carroCap").Find("Carro");
		MeshRenderer component = transform.GetComponent<MeshRenderer>();
		Shader shader = component.material.shader;
		Material material = new Material(shader);
		material.name = "temp";
		material.color = color;
		component.material = material;
	}

	private void OnChangePlayerVoltas(int voltas)
	{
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
		Transform transform = base.transform.Find("PlayerName");
		TextMesh component = transform.GetComponent<TextMesh>();
		component.text = name;
	}

	public void OnMoveTo(Vector3 newPosition)
	{
		base.transform.position = newPosition;
	}

	public void OnRotateTo(Quaternion newRotation)
	{
		base.transform.rotation = newRotation;
	}

	public void ResetVoltas(GameObject carro)
	{
		ContaVoltas component = carro.GetComponent<ContaVoltas>();
		component.voltas = 0;
		component.passouAntes = false;
		component.passouDepois = false;
		MoveCar component2 = carro.GetComponent<MoveCar>();
		component2.isBot = false;
		component2.stopImediately();
		if (isServer)
		{
			carro.GetComponent<NetworkPlayer>().syncPlayerVoltas = 0;
		}
	}

	public void ResetVoltasAll()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
		foreach (GameObject carro in array)
		{
			ResetVoltas(carro);
		}
	}

	private void OnChangeNomePista(string nome)
	{
		if (string.IsNullOrEmpty(nome))
		{
			return;
		}
		GameObject network_pista = GameObject.Find("network_pista");
		GameObject gameObject = GameObject.Find("pista");
		GameObject gameObject2 = GameObject.Find("nome_pista");
		TextMesh component = gameObject2.GetComponent<TextMesh>();
		component.text = nome;
		GameObject[] array = GameObject.FindGameObjectsWithTag("peca-pista");
		foreach (GameObject obj in array)
		{
			Object.Destroy(obj);
		}
		Pista.carregaPista(network_pista, nome);
		Pista.carregaPista(gameObject, nome);
		Util.SetLayerRecursively(network_pista, network_pista.layer);
		float num = 7f / (float)Pista.rows;
		float num2 = 8f / (float)Pista.cols;
		float num3 = num;
		if (num3 > num2)
		{
			num3 = num2;
		}
		num3 *= 0.012f;
		network_pista.transform.localScale = new Vector3(num3, num3, num3);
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
		if (isServer)
		{
			syncVoltasPista = voltas;
		}
		Principal.voltas = voltas;
		TextMesh component = telaMultiplayer.transform.Find("voltas").GetComponent<TextMesh>();
		component.text = string.Empty + voltas;
	}

	private void OnChangeStartGame(bool val)
	{
		cameraPrincipal = GameObject.Find("MainCamera").GetComponent<Camera>();
		cameraNetwork = GameObject.Find("CameraNetwork").GetComponent<Camera>();
		cameraMapa = GameObject.Find("CameraMapa").GetComponent<Camera>();
		syncGameStarted = val;
		if (!isLocalPlayer)
		{
			return;
		}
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
				ResetVoltas(base.gameObject);
			}
			Principal.getInstance().Iniciar();
		}
		else
		{
			Principal.Valendo = false;
			cameraPrincipal.enabled = false;
			cameraNetwork.enabled = true;
			cameraMapa.enabled = false;
		}
	}

	private void posiciona(string nomeCarro, int pos)
	{
		GameObject gameObject = GameObject.Find("pista");
		Transform transform = gameObject.transform.Find(nomeCarro);
		transform.transform.localPosition = Pista.Posicao[pos];
		Util.setEulerAngleY(transform.transform, Pista.iniDir);
	}

	private void posicionaPlayer()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
		GameObject[] array2 = GameObject.FindGameObjectsWithTag("start-pos");
		int num = 0;
		GameObject[] array3 = array;
		foreach (GameObject gameObject in array3)
		{
			num++;
			NetworkPlayer component = gameObject.GetComponent<NetworkPlayer>();
			gameObject.transform.position = Pista.Posicao[num];
			Util.setEulerAngleY(gameObject.transform, Pista.iniDir);
		}
	}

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

	public void PistaOk()
	{
		if (!syncGameStarted)
		{
			OnChangeStartGame(true);
			GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
			foreach (GameObject gameObject in array)
			{
				NetworkPlayer component = gameObject.GetComponent<NetworkPlayer>();
				component.syncGameStarted = true;
			}
		}
	}

	public void PistaStop()
	{
		if (!isServer)
		{
			NetworkStopClient();
		}
		else if (syncGameStarted)
		{
			OnChangeStartGame(false);
			GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
			foreach (GameObject gameObject in array)
			{
				NetworkPlayer component = gameObject.GetComponent<NetworkPlayer>();
				component.syncGameStarted = false;
			}
			OnChangeNomePista(syncNomePista);
		}
	}

	private void NetworkStopClient()
	{
		GameObject gameObject = GameObject.Find("NetworkManager");
		NetworkManager component = gameObject.GetComponent<NetworkManager>();
		component.StopClient();
	}

	public static NetworkPlayer getNetworkServerPlayer()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
		foreach (GameObject gameObject in array)
		{
			NetworkPlayer networkPlayer = gameObject.GetComponents<NetworkPlayer>()[0];
			if (networkPlayer.isServer && networkPlayer.isLocalPlayer)
			{
				return networkPlayer;
			}
		}
		return null;
	}

	public static NetworkPlayer getNetworkLocalPlayer()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("carro");
		foreach (GameObject gameObject in array)
		{
			NetworkPlayer networkPlayer = gameObject.GetComponents<NetworkPlayer>()[0];
			if (networkPlayer.isLocalPlayer)
			{
				return networkPlayer;
			}
		}
		return null;
	}
}
