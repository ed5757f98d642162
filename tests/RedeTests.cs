/*
 * Starts the scene as host, as client and as dedicated server, and checks the network side: which
 * cameras are on, how the local car is set up, that a client takes the lap count from a synced
 * player, and the dedicated server's cycle of states. Carro, which takes the first object tagged
 * carro, and Ligada are shared with the other test classes.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// a cena e o estado do jogo são globais, como num processo Unity: um teste de cada vez
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RedeTests
{
	public static GameObject Carro() { return GameObject.FindGameObjectsWithTag("carro")[0]; }
	/// <summary>
	/// Reads the enabled flag of the Camera component on the named object.
	/// </summary>
	public static bool Ligada(string camera) { return GameObject.Find(camera).GetComponent<Camera>().enabled; }

	[Fact]
	public void HostMostraOLobbyComOCarroLocalMontado()
	{
		new Cena("host");

		// As host, both flags are set, and only the lobby camera is on.
		Assert.True(NetworkManager.singleton.servidor && NetworkManager.singleton.cliente);
		Assert.True(Ligada("CameraNetwork"));
		Assert.False(Ligada("MainCamera") || Ligada("CameraMapa"));
		GameObject carro = Carro();
		// The local car hangs under pista, is the principal car, listens for audio and hides its
		// own name label; its colour is compared as RGB hex, so alpha does not count, and both
		// cameras follow it.
		Assert.Same(GameObject.Find("pista").transform, carro.transform.parent);
		Assert.True(carro.GetComponent<MoveCar>().isPrincipal);
		Assert.True(carro.GetComponent<AudioListener>().enabled);
		Transform nome = carro.transform.Find("PlayerName");
		Assert.Equal(Principal.nomePrincipal, nome.GetComponent<TextMesh>().text);
		Assert.False(nome.GetComponent<MeshRenderer>().enabled);
		Color cor = carro.transform.Find("f1carroCap").Find("Carro").GetComponent<MeshRenderer>().material.color;
		Assert.Equal(ColorUtility.ToHtmlStringRGB(Principal.corPrincipal), ColorUtility.ToHtmlStringRGB(cor));
		Assert.Same(carro.transform, GameObject.Find("MainCamera").GetComponent<CameraSmoothFollow>().target);
		Assert.Same(carro.transform, GameObject.Find("CameraMapa").GetComponent<CameraSmoothFollow>().target);
	}

	[Fact]
	public void ClienteLigaNoEnderecoDoMenuESaiComEscape()
	{
		Cena cena = new Cena("client", "127.0.0.1");
		Assert.True(NetworkManager.singleton.cliente && !NetworkManager.singleton.servidor);
		Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
		Assert.True(Ligada("CameraNetwork"));

		// o carro do host chega com as voltas que o host já escolheu
		cena.CriaCarro(false, false).GetComponent<NetworkPlayer>().syncVoltasPista = 5;
		cena.Quadro();
		Assert.Equal(5, Principal.voltas);
		Assert.Equal("5", GameObject.Find("CameraNetwork").transform.Find("multiplayer").Find("voltas").GetComponent<TextMesh>().text);
		Principal.voltas = 3;

		cena.Executa("Escape");
		Assert.False(NetworkManager.singleton.cliente);

		// um endereço vazio não muda o que o menu tinha
		new Cena("client", "");
		Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
	}

	private static void Atrasa(string campo)
	{
		NetworkServerDedicated servidor = GameObject.Find("Principal").GetComponent<NetworkServerDedicated>();
		FieldInfo f = typeof(NetworkServerDedicated).GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic);
		f.SetValue(servidor, DateTime.Now.AddSeconds(-11));
	}

	[Fact]
	public void ServidorDedicadoMostraCorreTerminaEPassaAPistaSeguinte()
	{
		Cena cena = new Cena("dedicated");
		NetworkServerDedicated servidor = GameObject.Find("Principal").GetComponent<NetworkServerDedicated>();
		GameObject carro = Carro();
		Assert.True(NetworkManager.singleton.servidor && !NetworkManager.singleton.cliente);
		Assert.False(carro.GetComponent<NetworkPlayer>().isLocalPlayer);
		// Before any race the server is PARADO, has synced the first track name and has loaded its
		// pieces.
		Assert.Equal("PARADO", servidor.Estado);
		Assert.Equal(Principal.nomesPistas[0], carro.GetComponent<NetworkPlayer>().syncNomePista);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("peca-pista"));

		// Two frames after the wait, the state is JOGANDO, the game is marked started and the laps
		// stand at 0.
		Atrasa("inicioJogoParado");
		cena.Quadro();
		cena.Quadro();
		Assert.Equal("JOGANDO", servidor.Estado);
		Assert.True(carro.GetComponent<NetworkPlayer>().syncGameStarted);
		Assert.Equal(0, carro.GetComponent<ContaVoltas>().voltas);

		// The finish is set straight on the global flag instead of driving laps.
		Principal.CorridaTerminou = true;
		cena.Quadro();
		cena.Quadro();
		Assert.Equal("TERMINOU", servidor.Estado);

		// After the second wait, the server is back to PARADO, no longer started, and has moved on
		// to the next track name.
		Atrasa("inicioCorridaTerminou");
		cena.Quadro();
		cena.Quadro();
		Assert.Equal("PARADO", servidor.Estado);
		Assert.False(carro.GetComponent<NetworkPlayer>().syncGameStarted);
		Assert.Equal(Principal.nomesPistas[1], carro.GetComponent<NetworkPlayer>().syncNomePista);
	}
}
