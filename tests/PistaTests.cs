/*
 * Checks the tracks that Pista loads. In the lobby, the buttons cycle track names and lap counts
 * within their limits. For each track, carregaPista must build a path that follows the pieces and
 * closes the lap, with the grid behind the start line. Texto and PecasSob read the scene by object
 * name. Direcao and Diferenca turn path points into compass angles so they can be compared with
 * Angulo.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PistaTests
{
	private static string Texto(string objeto) { return GameObject.Find(objeto).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Counts only direct children tagged peca-pista, which is how carregaPista creates them under
	/// the parent it is given.
	/// </summary>
	private static int PecasSob(string objeto) { return GameObject.Find(objeto).transform.Cast<Transform>().Count(t => t.gameObject.tag == "peca-pista"); }

	[Fact]
	public void LobbyTrocaDePistaEDeVoltasSemPassarDosLimites()
	{
		Cena cena = new Cena("host");
		string[] nomes = Principal.nomesPistas;
		Assert.Equal(nomes[0], Texto("nome_pista"));

		cena.Executa("network_pista_proxima");
		Assert.Equal(nomes[1], Texto("nome_pista"));
		// Going back from the first track wraps around to the last one.
		cena.Executa("network_pista_anterior");
		cena.Executa("network_pista_anterior");
		Assert.Equal(nomes[nomes.Length - 1], Texto("nome_pista"));
		// The expected count is the piece characters in the track file; both the race track and
		// the lobby preview must hold that many pieces.
		int pecas = Resources.Load<TextAsset>("pistas/" + nomes[nomes.Length - 1]).text.Count(c => "-|/\\<>^v".IndexOf(c) >= 0);
		Assert.Equal(pecas, PecasSob("pista"));
		Assert.Equal(pecas, PecasSob("network_pista"));
		cena.Executa("network_pista_proxima");
		Assert.Equal(nomes[0], Texto("nome_pista"));
		GameObject carro = RedeTests.Carro();
		Assert.Equal(Pista.Posicao[1].ToString(), carro.transform.position.ToString());
		Assert.Equal(Pista.iniDir, carro.transform.eulerAngles.y);

		// From 7, three presses stop at 8 and nine presses stop at 1; voltas is global, so it is
		// set back to 3.
		Principal.voltas = 7;
		for (int i = 0; i < 3; i++) { cena.Executa("network_pista_voltas_mais"); }
		TextMesh voltas = GameObject.Find("CameraNetwork").transform.Find("multiplayer").Find("voltas").GetComponent<TextMesh>();
		Assert.Equal("8", voltas.text);
		for (int i = 0; i < 9; i++) { cena.Executa("network_pista_voltas_menos"); }
		Assert.Equal("1", voltas.text);
		Principal.voltas = 3;
	}

	private static int Direcao(Pista.PontoCaminho de, Pista.PontoCaminho para)
	{
		float dx = para.left - de.left, dz = para.Top - de.Top;
		// Neighbouring points are exactly one piece apart; Atan2(dx, dz) puts 0 at +z and 90 at
		// +x, so a step of +20 in x gives 90.
		Assert.Equal(Pista.TAMANHO, Math.Abs(dx) + Math.Abs(dz));
		return ((int)Math.Round(Math.Atan2(dx, dz) * 180 / Math.PI) + 360) % 360;
	}

	/// <summary>
	/// Signed difference in -180..179: going from 350 to 10 gives ((-340) % 360 + 540) % 360 - 180
	/// = 20.
	/// </summary>
	private static int Diferenca(int de, int para) { return ((para - de) % 360 + 540) % 360 - 180; }

	[Theory]
	[InlineData("Interlagos")]
	[InlineData("Monaco")]
	[InlineData("Monza")]
	public void CaminhoSegueAsPecasFechaAVoltaEAGrelhaFicaAtrasDaLinha(string nome)
	{
		Pista.carregaPista(new GameObject("pai"), nome);
		Pista.PontoCaminho[] c = Pista.CaminhoPista;
		Assert.Equal(Pista.uboundCaminhoPista + 1, c.Length);
		for (int i = 0; i < c.Length; i++) {
			// uma peça de um ponto ao seguinte (o último fecha no primeiro); o ângulo do ponto fica
			// entre a direção em que o carro chega e a em que sai: igual nas retas, a 45 graus nas curvas
			int entrada = Direcao(c[(i + c.Length - 1) % c.Length], c[i]);
			int saida = Direcao(c[i], c[(i + 1) % c.Length]);
			int antes = Diferenca(entrada, c[i].Angulo), depois = Diferenca(c[i].Angulo, saida);
			Assert.Equal(antes, depois);
			Assert.Equal(entrada == saida ? 0 : 45, Math.Abs(antes));
			Assert.Equal(entrada == saida ? Pista.VELOCIDADE_RETA : Pista.VELOCIDADE_CURVA, c[i].Velocidade);
		}
		Assert.Equal(c[0].Angulo, (int)Pista.iniDir);
		double rad = Pista.iniDir * Math.PI / 180;
		for (int i = 1; i <= 10; i++) {
			// Each grid slot's distance along iniDir from the start point must be negative and
			// less than two pieces, that is 40 units; the deepest slot sits at 5 + 6 * 4 = 29.
			double adiante = (Pista.Posicao[i].x - c[0].left) * Math.Sin(rad) + (Pista.Posicao[i].z - c[0].Top) * Math.Cos(rad);
			Assert.True(adiante < 0 && adiante > -2 * Pista.TAMANHO);
		}
	}
}
