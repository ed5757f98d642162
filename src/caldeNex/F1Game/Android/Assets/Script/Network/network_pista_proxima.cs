using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;


public class network_pista_proxima : MonoBehaviour {

    void OnMouseUp(){
        NetworkPlayer.getNetworkServerPlayer().PistaProxima();
    }

    // Update is called once per frame
    void Update () {

    }
}
