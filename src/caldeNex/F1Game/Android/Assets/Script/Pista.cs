using UnityEngine;

// As pistas ficam em Assets/Resources/pistas, uma linha do arquivo por fila da grade:
//   '-' reta leste-oeste, '|' reta norte-sul, '/' e '\' curvas (viram como um espelho),
//   '>' '<' '^' 'v' largada/chegada, apontando o sentido da corrida, ' ' grama.
// A fila de cima é o norte (+z), a coluna da esquerda o oeste (-x); cada peça mede TAMANHO.
public static class Pista
{
	public class PontoCaminho
	{
		public float left;
		public float Top;
		public int Angulo;
		public int Velocidade;
	}

	public const float TAMANHO = 20f;
	public const int VELOCIDADE_RETA = 150;
	public const int VELOCIDADE_CURVA = 60;

	public static int rows;
	public static int cols;
	public static float iniDir;
	public static Vector3[] Posicao = new Vector3[11];
	public static PontoCaminho[] CaminhoPista = new PontoCaminho[0];
	public static int uboundCaminhoPista;

	// norte, leste, sul, oeste: o ângulo em Unity é 90 * direcao
	private static readonly int[] dFila = { -1, 0, 1, 0 };
	private static readonly int[] dColuna = { 0, 1, 0, -1 };

	public static string[] getNomesPistas()
	{
		TextAsset[] arquivos = Resources.LoadAll<TextAsset>("pistas");
		string[] nomes = new string[arquivos.Length];
		for (int i = 0; i < arquivos.Length; i++) {
			nomes[i] = arquivos[i].name;
		}
		return nomes;
	}

	public static void carregaPista(GameObject pai, string nome)
	{
		string[] linhas = Resources.Load<TextAsset>("pistas/" + nome).text.Replace("\r", "").TrimEnd('\n').Split('\n');
		rows = linhas.Length;
		cols = 0;
		int filaIni = 0, colunaIni = 0, direcao = 0;
		for (int f = 0; f < rows; f++) {
			if (linhas[f].Length > cols) { cols = linhas[f].Length; }
			for (int c = 0; c < linhas[f].Length; c++) {
				char peca = linhas[f][c];
				if (peca == ' ') { continue; }
				GameObject obj = new GameObject("peca " + peca);
				obj.tag = "peca-pista";
				obj.transform.SetParent(pai.transform);
				obj.transform.localPosition = posicaoPeca(f, c);
				if ("^>v<".IndexOf(peca) >= 0) {
					filaIni = f; colunaIni = c; direcao = "^>v<".IndexOf(peca);
				}
			}
		}
		iniDir = 90 * direcao;

		// o caminho: uma volta, peça a peça, a partir da largada
		System.Collections.Generic.List<PontoCaminho> caminho = new System.Collections.Generic.List<PontoCaminho>();
		int fila = filaIni, coluna = colunaIni;
		do {
			char peca = linhas[fila][coluna];
			int entrada = direcao;
			if (peca == '/') { direcao ^= 1; }
			if (peca == '\\') { direcao = 3 - direcao; }
			PontoCaminho p = new PontoCaminho();
			Vector3 pos = posicaoPeca(fila, coluna);
			p.left = pos.x;
			p.Top = pos.z;
			p.Angulo = 90 * entrada;
			p.Velocidade = VELOCIDADE_RETA;
			if (direcao != entrada) {
				// na curva, o meio entre a entrada e a saída
				p.Angulo = (90 * entrada + ((direcao - entrada + 4) % 4 == 1 ? 45 : -45) + 360) % 360;
				p.Velocidade = VELOCIDADE_CURVA;
			}
			caminho.Add(p);
			fila += dFila[direcao];
			coluna += dColuna[direcao];
		} while ((fila != filaIni || coluna != colunaIni) && caminho.Count < rows * cols);
		CaminhoPista = caminho.ToArray();
		uboundCaminhoPista = CaminhoPista.Length - 1;

		// a grelha: duas colunas atrás da linha de largada, de frente para iniDir
		int d = (int)iniDir / 90;
		Vector3 frente = new Vector3(dColuna[d], 0, -dFila[d]);
		Vector3 lado = new Vector3(dColuna[(d + 1) % 4], 0, -dFila[(d + 1) % 4]);
		for (int i = 1; i <= 10; i++) {
			Posicao[i] = posicaoPeca(filaIni, colunaIni) - frente * (5 + 6 * ((i - 1) / 2)) + lado * (i % 2 == 1 ? -2.5f : 2.5f);
		}
	}

	private static Vector3 posicaoPeca(int fila, int coluna)
	{
		return new Vector3(coluna * TAMANHO, 0, -fila * TAMANHO);
	}
}
