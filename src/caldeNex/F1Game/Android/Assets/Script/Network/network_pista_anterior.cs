using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;


public class network_pista_anterior : MonoBehaviour {

    void OnMouseUp(){ 
        NetworkPlayer.getNetworkServerPlayer().PistaAnterior();
    }

    // Update is called once per frame
    void Update () {

    }
}
