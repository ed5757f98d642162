/*
 * Each LateUpdate moves the object a fraction suavidade (0.1 by default) of the way to the target
 * plus distancia.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
	public Transform target;
	public Vector3 distancia = new Vector3(0f, 4f, -8f);
	public float suavidade = 0.1f;

	void LateUpdate()
	{
		if (target == null) { return; }
		transform.position = Vector3.Lerp(transform.position, target.position + distancia, suavidade);
	}
}
