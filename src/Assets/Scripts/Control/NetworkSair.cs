/*
 * Releasing a mouse click on this object, or pressing Escape, calls PistaStop on the local network
 * player.
 */
using UnityEngine;

public class NetworkSair : MonoBehaviour
{
	private void OnMouseUp()
	{
		NetworkPlayer.getNetworkLocalPlayer().PistaStop();
	}

	private void Update()
	{
		if (Util.KeyPressed(KeyCode.Escape))
		{
			OnMouseUp();
		}
	}
}
