using UnityEngine;
using UnityEngine.SceneManagement;


public class network_pista_voltas_mais : MonoBehaviour {

    void OnMouseUp(){
        NetworkPlayer.getNetworkServerPlayer().PistaVoltasMais();
    }

    // Update is called once per frame
    void Update () {

    }
}
