using UnityEngine;
using UnityEngine.SceneManagement;


public class network_pista_voltas_menos : MonoBehaviour {

    void OnMouseUp(){
        NetworkPlayer.getNetworkServerPlayer().PistaVoltasMenos();
    }

    // Update is called once per frame
    void Update () {

    }
}
