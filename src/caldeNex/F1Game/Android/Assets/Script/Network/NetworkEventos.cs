/*
 * Holds the chosen network role and server address in static fields, which stay set after
 * SceneManager.LoadScene replaces the scene. ConnectClient and CreateServer each set exactly one
 * role flag and then load networkSceneName.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;


public class NetworkEventos : MonoBehaviour {

	public static bool isServer;
	public static bool isClient;

    public static string serverLocation = "localhost";
    public string networkSceneName;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ChangeServer(string server)
    {
        // Empty or null input leaves the previous address, "localhost" by default.
        if (!string.IsNullOrEmpty(server))
        {
            serverLocation = server;
            Debug.Log(server);
        }
    }

    public void ConnectClient()
    {
        isServer = false;
        isClient = true;

        Debug.Log("ConnectClient:" + serverLocation);

        SceneManager.LoadScene(this.networkSceneName, LoadSceneMode.Single);
    }
    public void CreateServer()
    {
        isServer = true;
        isClient = false;

        Debug.Log("CreateServer");

        SceneManager.LoadScene(this.networkSceneName, LoadSceneMode.Single);
    }
   
}
