using UnityEngine;

public class NetworkHelp : MonoBehaviour {



    /// <summary>
    /// Unity calls this when the mouse is released over this object's collider.
    /// </summary>
    void OnMouseUp()
    {
    }

    // Update is called once per frame
    void Update () {
		
	}
}
