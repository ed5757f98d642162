using UnityEngine;
using UnityEngine.Networking;

public class NetworkStartScene : MonoBehaviour {

	public bool StartAsServer;
	public bool StartAsDedicatedServer;

	// inicia a rede como o menu escolheu, ou, com a cena aberta direto, como dizem as opções
	void Start () {
		NetworkManager rede = NetworkManager.singleton;
		if (NetworkEventos.isServer) {
			rede.StartHost();
		} else if (NetworkEventos.isClient) {
			rede.networkAddress = NetworkEventos.serverLocation;
			rede.StartClient();
		} else if (StartAsServer && StartAsDedicatedServer) {
			rede.StartServer();
		} else if (StartAsServer) {
			rede.StartHost();
		}
	}
}
