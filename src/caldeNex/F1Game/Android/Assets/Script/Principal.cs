/*
 * Keeps the race's shared state in static fields, so every script reads the same values; the
 * single instance registers itself in Awake, which also reloads the track names and clears the
 * race flags.
 */
using System;
using UnityEngine;

public class Principal : MonoBehaviour
{
	private static Principal instancia;

	public static string nomePrincipal = "Piloto";
	public static Color corPrincipal = new Color(1f, 0f, 0f);

	public static string[] nomesPistas;
	public static int nPista;
	public static int voltas = 3;

	public static bool Valendo;
	public static bool CorridaTerminou;
	public static DateTime inicioCorrida;
	public static DateTime tempoContagem1;
	public static DateTime tempoContagem2;
	public static DateTime tempoContagem3;
	public static int QtdCarros;

	public static Principal getInstance()
	{
		return instancia;
	}

	void Awake()
	{
		instancia = this;
		nomesPistas = Pista.getNomesPistas();
		nPista = 0;
		Valendo = false;
		CorridaTerminou = false;
	}

	// nova corrida: contagem 3, 2, 1 de um segundo cada, e depois vale
	public void Iniciar()
	{
		DateTime agora = DateTime.Now;
		tempoContagem1 = agora.AddSeconds(1);
		tempoContagem2 = agora.AddSeconds(2);
		tempoContagem3 = agora.AddSeconds(3);
		inicioCorrida = tempoContagem3;
		Valendo = false;
		CorridaTerminou = false;
		// Counts only the active objects tagged carro at this moment; cars added later are not
		// included.
		QtdCarros = GameObject.FindGameObjectsWithTag("carro").Length;
	}

	// mais voltas primeiro, depois quem vai mais adiante na volta
	public static void CalculaPosicoes()
	{
		GameObject[] carros = GameObject.FindGameObjectsWithTag("carro");
		MoveCar[] ordem = new MoveCar[carros.Length];
		for (int i = 0; i < carros.Length; i++) {
			ordem[i] = carros[i].GetComponent<MoveCar>();
		}
		// The order is descending: returning b minus a puts the larger value first. For example, a
		// with 2 laps against b with 1 returns -1, so a ranks ahead. Full ties return 0 and keep
		// no guaranteed order.
		Array.Sort(ordem, (a, b) => {
			if (a.getVoltas() != b.getVoltas()) { return b.getVoltas() - a.getVoltas(); }
			if (a.getPonto() != b.getPonto()) { return b.getPonto() - a.getPonto(); }
			return b.Carrinho_DistPonto - a.Carrinho_DistPonto;
		});
		// Place 1 goes to the leader.
		for (int i = 0; i < ordem.Length; i++) {
			ordem[i].posicao = i + 1;
		}
	}
}
