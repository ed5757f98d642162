/*
 * Drives a hosted race through Cena, one frame at a time, and checks the start countdown, lap
 * counting, the finish messages and race positions. Time moves by pulling the three countdown
 * marks in Principal back one second before a frame. Cars move by being placed on successive
 * points of Pista.CaminhoPista, so no physics runs. CorridaValendo is shared with DirecaoTests to
 * get a race that is already past the countdown. The HUD and the messages are read from children
 * of the main camera.
 */
using System;
using UnityEngine;
using Xunit;

public class CorridaTests
{
	/// <summary>
	/// HUD entries such as voltas, posicao and tempo are children of the status object under the
	/// main camera.
	/// </summary>
	private static Transform Hud(string nome) { return Camera.main.transform.Find("status").Find(nome); }
	private static string Texto(Transform t) { return t.GetComponent<TextMesh>().text; }
	private static string Mensagem()
	{
		Transform m = Camera.main.transform.Find("Mensagens");
		// An inactive Mensagens object means no message is shown, and null is returned; otherwise
		// the material name, such as msg/Contagem3, tells which message is up.
		return m.gameObject.activeSelf ? m.GetComponent<MeshRenderer>().material.name : null;
	}

	// a contagem passa um passo, como se um segundo tivesse corrido
	private static void PassaUmSegundo(Cena cena)
	{
		// All three marks move back together; three calls take the race from Contagem3 to Valendo,
		// as the first test checks.
		Principal.tempoContagem1 = Principal.tempoContagem1.AddSeconds(-1);
		Principal.tempoContagem2 = Principal.tempoContagem2.AddSeconds(-1);
		Principal.tempoContagem3 = Principal.tempoContagem3.AddSeconds(-1);
		cena.Quadro();
	}

	public static Cena CorridaValendo()
	{
		Cena cena = new Cena("host");
		// The start button from the lobby, then three seconds, leaves Principal.Valendo true,
		// which the tests that call this rely on.
		cena.Executa("network_server_ok");
		for (int i = 0; i < 3; i++) { PassaUmSegundo(cena); }
		Assert.True(Principal.Valendo);
		return cena;
	}

	// o carro anda pelo caminho da pista, como a física o levaria, um ponto por quadro
	private static void Anda(Cena cena, GameObject carro, int de, int ate)
	{
		for (int i = de; i <= ate; i++) {
			// The index wraps with modulo, so ate may go past the end of the path: going from n to
			// n+2 visits the last point, then points 0 and 1.
			Pista.PontoCaminho p = Pista.CaminhoPista[i % Pista.CaminhoPista.Length];
			carro.transform.position = new Vector3(p.left, 0, p.Top);
			cena.Quadro();
		}
	}

	[Fact]
	public void LargadaContaTresDoisUmEEscapeVoltaAoLobby()
	{
		Cena cena = new Cena("host");
		GameObject carro = RedeTests.Carro();
		// Two laps and a spot off the grid are set first, so the checks below show that starting
		// moves the car to grid slot 1 and that the HUD starts from 0.
		carro.GetComponent<ContaVoltas>().voltas = 2;
		carro.transform.position = new Vector3(1, 0, 1);

		cena.Executa("network_server_ok");
		Assert.True(RedeTests.Ligada("MainCamera") && RedeTests.Ligada("CameraMapa"));
		Assert.False(RedeTests.Ligada("CameraNetwork"));
		// Positions are compared through ToString, so they only need to match in printed form.
		Assert.Equal(Pista.Posicao[1].ToString(), carro.transform.position.ToString());
		Assert.True(carro.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal("msg/Contagem3", Mensagem());
		PassaUmSegundo(cena);
		Assert.Equal("msg/Contagem2", Mensagem());
		PassaUmSegundo(cena);
		Assert.Equal("msg/Contagem1", Mensagem());
		Assert.False(Principal.Valendo);
		PassaUmSegundo(cena);
		Assert.Null(Mensagem());
		Assert.True(Principal.Valendo);
		Assert.Equal("0/" + Principal.voltas, Texto(Hud("voltas")));
		Assert.Equal("1/1", Texto(Hud("posicao")));

		// The car is moved off the grid again, so the reset that Escape performs can be seen.
		carro.transform.position = new Vector3(1, 0, 1);
		cena.Executa("Escape");
		Assert.True(RedeTests.Ligada("CameraNetwork"));
		Assert.False(RedeTests.Ligada("MainCamera"));
		Assert.False(Principal.Valendo);
		Assert.Equal(Pista.Posicao[1].ToString(), carro.transform.position.ToString());
	}

	[Fact]
	public void CadaPassagemPelaLinhaContaUmaVoltaAteTerminar()
	{
		Cena cena = CorridaValendo();
		GameObject carro = RedeTests.Carro();
		ContaVoltas conta = carro.GetComponent<ContaVoltas>();
		int v = Principal.voltas, n = Pista.uboundCaminhoPista;

		// The last point followed by points 0 and 1 is one crossing of the start line, so voltas
		// becomes 1.
		Anda(cena, carro, n, n + 2);
		Assert.Equal(1, conta.voltas);
		Assert.Equal("1/" + v, Texto(Hud("voltas")));
		// para trás, de 1 para 0, não cruza a linha
		Anda(cena, carro, 1, 1);
		Anda(cena, carro, 0, 0);
		Assert.Equal(1, conta.voltas);
		// Going from 1 to n+1 wraps once more onto point 0; one finished lap time is then stored,
		// and the HUD shows it as mm:ss:fff.
		Anda(cena, carro, 1, n + 1);
		Assert.Equal(2, conta.voltas);
		Assert.Single(conta.temposStr);
		Assert.Matches(@"^\d\d:\d\d:\d\d\d$", Texto(Hud("tempo")));
		// Indices 1 to (n+1)*(v-1) hit point 0 exactly v-1 times and end on it, so voltas reaches
		// v+1 and one time is stored per lap.
		Anda(cena, carro, 1, (n + 1) * (v - 1));
		Assert.Equal(v + 1, conta.voltas);
		Assert.Equal(v, conta.temposStr.Length);
		// terminou: não conta mais
		Anda(cena, carro, 1, n + 1);
		Assert.Equal(v + 1, conta.voltas);
		Assert.True(Principal.CorridaTerminou);
		Assert.True(carro.GetComponent<MoveCar>().isBot);
		Assert.Equal(v + 1, carro.GetComponent<NetworkPlayer>().syncPlayerVoltas);
		Assert.Equal(v + "/" + v, Texto(Hud("voltas")));
		// The HUD time is the mark in tempos[v] minus the race start, written as
		// minutes:seconds:milliseconds.
		TimeSpan t = conta.tempos[v] - Principal.inicioCorrida;
		Assert.Equal(t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00") + ":" + t.Milliseconds.ToString("000"), Texto(Hud("tempo")));
		Assert.Equal("msg/Parabens", Mensagem());
	}

	[Fact]
	public void PosicoesPoemMaisVoltasPrimeiroDepoisQuemVaiMaisAdiante()
	{
		Cena cena = CorridaValendo();
		GameObject a = RedeTests.Carro();
		// A second car from CriaCarro gets one frame before anything moves, so both cars are
		// counted.
		GameObject b = cena.CriaCarro(false, true);
		cena.Quadro();
		// At equal laps, the car further along the path is first: point 5 beats point 3.
		Anda(cena, b, 3, 3);
		Anda(cena, a, 5, 5);
		Assert.Equal(1, a.GetComponent<MoveCar>().posicao);
		Assert.Equal(2, b.GetComponent<MoveCar>().posicao);

		// quem chega à linha por trás está à frente de quem vem no último ponto
		Anda(cena, a, Pista.uboundCaminhoPista, Pista.uboundCaminhoPista);
		float r = Pista.iniDir * (float)Math.PI / 180;
		// b is one unit back from point 0, against iniDir; with an iniDir of 90 the offset is (-1,
		// 0, 0).
		b.transform.position = new Vector3(Pista.CaminhoPista[0].left - (float)Math.Sin(r), 0, Pista.CaminhoPista[0].Top - (float)Math.Cos(r));
		cena.Quadro();
		cena.Quadro();
		Assert.Equal(2, a.GetComponent<MoveCar>().posicao);

		// Laps outweigh distance: with one lap against none, a is first again.
		b.GetComponent<ContaVoltas>().voltas = 0;
		a.GetComponent<ContaVoltas>().voltas = 1;
		cena.Quadro();
		Assert.Equal(1, a.GetComponent<MoveCar>().posicao);

		// quem termina atrás de outro não ganha
		b.GetComponent<ContaVoltas>().voltas = 2;
		// b is ahead on laps for a frame before a finishes.
		cena.Quadro();
		a.GetComponent<ContaVoltas>().voltas = Principal.voltas + 1;
		cena.Quadro();
		Assert.Equal("msg/TenteNovamente", Mensagem());
	}
}
