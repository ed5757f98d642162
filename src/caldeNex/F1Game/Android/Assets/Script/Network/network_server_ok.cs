using UnityEngine;
using UnityEngine.SceneManagement;


public class network_server_ok : MonoBehaviour {

    void OnMouseUp(){
        NetworkPlayer.getNetworkServerPlayer().PistaOk();
    }

    // Update is called once per frame
    void Update () {

    }
}
