/*
 * Helpers that change one part of a transform or object and keep the rest: one Euler axis, one
 * local coordinate, or the layer of an object and all its descendants, depth first.
 */
using UnityEngine;

public static class Util
{
	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform filho in obj.transform) {
			SetLayerRecursively(filho.gameObject, layer);
		}
	}

	public static void setEulerAngleY(Transform t, float y)
	{
		Vector3 angulos = t.eulerAngles;
		t.eulerAngles = new Vector3(angulos.x, y, angulos.z);
	}

	public static void setLocalPositionX(Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(x, pos.y, pos.z);
	}

	public static bool KeyPressed(KeyCode key)
	{
		return Input.GetKey(key);
	}
}
