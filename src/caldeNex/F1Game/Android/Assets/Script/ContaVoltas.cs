/*
 * Counts a car's laps from the path point that MoveCar reports: the last point, or point 0 with
 * negative distance, arms the counter, and a later frame at point 0 counts a crossing. The first
 * crossing only starts timing; each later one stores the finished lap's duration as mm:ss:fff.
 */
using System;
using UnityEngine;

public class ContaVoltas : MonoBehaviour
{
	public int voltas;
	public bool passouAntes;
	public bool passouDepois;
	public DateTime inicioVolta;
	public DateTime[] tempos = new DateTime[9];
	public string[] temposStr = new string[0];

	// MoveCar.FixedUpdate acha o ponto do caminho; aqui vê se o carro cruzou a linha de largada
	void FixedUpdate()
	{
		if (voltas > Principal.voltas) { return; }
		MoveCar carro = GetComponent<MoveCar>();
		int ponto = carro.Carrinho_PontoProx;
		if (ponto == Pista.uboundCaminhoPista || (ponto == 0 && carro.Carrinho_DistPonto < 0)) {
			passouAntes = true;
			passouDepois = false;
		} else if (ponto == 0 && passouAntes) {
			passouAntes = false;
			passouDepois = true;
			DateTime agora = DateTime.Now;
			tempos[voltas] = agora;
			voltas++;
			Array.Resize(ref temposStr, voltas - 1);
			if (voltas > 1) {
				TimeSpan t = agora - inicioVolta;
				temposStr[voltas - 2] = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00") + ":" + t.Milliseconds.ToString("000");
			}
			inicioVolta = agora;
		}
	}
}
