/*
 * Drives an unattended race loop when this instance runs as a dedicated server, using a four-state
 * machine advanced each Update. The machine moves on player count, elapsed seconds and
 * Principal.CorridaTerminou. After the first player joins it waits TEMPO_LIMITE_JOGO_PARADO
 * seconds in the stopped state, then starts the race. Once the race is finished it waits
 * TEMPO_LIMITE_CORRIDA_TERMINOU seconds, then stops it and moves to the next track. Clients are
 * driven by writing NetworkPlayer SyncVars on every car, while the server loads the track into its
 * own scene.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkServerDedicated : MonoBehaviour
{
	private enum EstadoJogo
	{
		NENHUMJOGADOR = 0,
		PARADO = 1,
		JOGANDO = 2,
		TERMINOU = 3
	}

	private bool isDedicatedServer;

	private EstadoJogo estadoJogo;

	public string Estado;

	public int timerParado;

	public int timerTerminou;

	public bool terminou;

	private DateTime inicioJogoParado = DateTime.Now;

	private DateTime inicioCorridaTerminou = DateTime.Now;

	private int TEMPO_LIMITE_JOGO_PARADO = 10;

	private int TEMPO_LIMITE_CORRIDA_TERMINOU = 10;

	private void Start()
	{
		NetworkStartScene startScene = Principal.getInstance().GetComponent<NetworkStartScene>();
		// The dedicated mode turns on only if neither server nor client is running yet and the
		// start scene asks for a dedicated server. PistaAnterior steps back once so the
		// PistaProxima on the first player lands on the original index again; for example 0 wraps
		// to the last track and then back to 0.
		if (!NetworkEventos.isServer && !NetworkEventos.isClient && startScene.StartAsServer && startScene.StartAsDedicatedServer)
		{
			isDedicatedServer = true;
			PistaAnterior();
		}
	}

	private void Update()
	{
		DateTime now = DateTime.Now;
		Estado = estadoJogo.ToString();
		// Seconds spent in the current state, or 0 in any other state. These public fields are
		// refreshed every frame, even when not dedicated.
		timerParado = ((estadoJogo != EstadoJogo.PARADO) ? 0 : ((int)(now - inicioJogoParado).TotalSeconds));
		timerTerminou = ((estadoJogo != EstadoJogo.TERMINOU) ? 0 : ((int)(now - inicioCorridaTerminou).TotalSeconds));
		terminou = Principal.CorridaTerminou;
		if (!isDedicatedServer)
		{
			return;
		}
		// Losing all players resets the machine from any state.
		if (NetworkManager.singleton.numPlayers == 0)
		{
			estadoJogo = EstadoJogo.NENHUMJOGADOR;
		}
		if (estadoJogo == EstadoJogo.NENHUMJOGADOR && NetworkManager.singleton.numPlayers > 0)
		{
			estadoJogo = EstadoJogo.PARADO;
			inicioJogoParado = DateTime.Now;
			PistaProxima();
			MostraPista();
		}
		if (estadoJogo == EstadoJogo.JOGANDO)
		{
			if (Principal.CorridaTerminou)
			{
				estadoJogo = EstadoJogo.TERMINOU;
				inicioCorridaTerminou = DateTime.Now;
			}
			else
			{
				// While racing, a car that joined late is started by TestaCarrosOk.
				TestaCarrosOk();
			}
		}
		if (estadoJogo == EstadoJogo.PARADO)
		{
			if ((now - inicioJogoParado).TotalSeconds > TEMPO_LIMITE_JOGO_PARADO)
			{
				PistaOk();
				estadoJogo = EstadoJogo.JOGANDO;
				// The finished flag is cleared after PistaOk has called Iniciar, so a race that
				// just started is not read as finished.
				Principal.CorridaTerminou = false;
			}
		}
		if (estadoJogo == EstadoJogo.TERMINOU && (now - inicioCorridaTerminou).TotalSeconds > TEMPO_LIMITE_CORRIDA_TERMINOU)
		{
			estadoJogo = EstadoJogo.PARADO;
			inicioJogoParado = DateTime.Now;
			PistaStop();
			PistaProxima();
			MostraPista();
		}
	}

	private void PistaOk()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			CarroOk(carro);
		}
		Principal.getInstance().Iniciar();
	}

	/// <summary>
	/// Marks the car started and zeroes both the synced and local lap counts. It also ends bot
	/// control and halts the car.
	/// </summary>
	private void CarroOk(GameObject carro)
	{
		carro.GetComponent<NetworkPlayer>().syncGameStarted = true;
		carro.GetComponent<NetworkPlayer>().syncPlayerVoltas = 0;
		carro.GetComponent<ContaVoltas>().voltas = 0;
		MoveCar moveCar = carro.GetComponent<MoveCar>();
		moveCar.isBot = false;
		moveCar.stopImediately();
	}

	private void TestaCarrosOk()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			if (!carro.GetComponent<NetworkPlayer>().syncGameStarted)
			{
				CarroOk(carro);
			}
		}
	}

	private void PistaStop()
	{
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			carro.GetComponent<NetworkPlayer>().syncGameStarted = false;
		}
	}

	public void MostraPista()
	{
		// nomesPistas must already be loaded, which PistaAnterior or PistaProxima does first.
		// Setting syncNomePista lets each client's hook load the track, while the server loads it
		// into pista here.
		string nomePista = Principal.nomesPistas[Principal.nPista];
		foreach (GameObject carro in GameObject.FindGameObjectsWithTag("carro"))
		{
			carro.GetComponent<NetworkPlayer>().syncNomePista = nomePista;
		}
		GameObject pista = GameObject.Find("pista");
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("peca-pista"))
		{
			UnityEngine.Object.Destroy(obj);
		}
		Pista.carregaPista(pista, nomePista);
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
	}

	private void posiciona(string nomePosicao, int pos)
	{
		Transform startPos = GameObject.Find("pista").transform.Find(nomePosicao);
		startPos.localPosition = Pista.Posicao[pos];
		Util.setEulerAngleY(startPos, Pista.iniDir);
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
	}

	private void PistaProxima()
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
	}

	private void ChangePlayerColor(Transform player, string rgb)
	{
		Color color;
		ColorUtility.TryParseHtmlString("#" + rgb, out color);
		MeshRenderer meshRenderer = player.Find("f1carroCap").Find("Carro").GetComponent<MeshRenderer>();
		Shader shader = meshRenderer.material.shader;
		Material material = new Material(shader);
		material.name = "temp";
		material.color = color;
		meshRenderer.material = material;
	}
}
