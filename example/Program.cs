// Starts the F1Game network scene with the example's engine part: host, client ADDRESS or dedicated;
// then reads lines (a scene object's name clicks it, a KeyCode name holds that key, wait N) and prints the screen.
using System;

string modo = args.Length > 0 ? args[0] : string.Empty;
if (modo != "host" && modo != "client" && modo != "dedicated") {
	Console.Error.WriteLine("usage: example host | client ADDRESS | dedicated");
	return 1;
}
Cena cena = new Cena(modo, args.Length > 1 ? args[1] : null);
Console.WriteLine(cena.Tela());
string linha;
while ((linha = Console.ReadLine()) != null) {
	try {
		cena.Executa(linha.Trim());
	} catch (Exception e) {
		Console.WriteLine("error: " + (e.InnerException ?? e).Message);
	}
	Console.WriteLine(cena.Tela());
}
return 0;
