/*
 * Holds a car's four wheel colliders, assigned by field name.
 */
using UnityEngine;

public class WheelCar : MonoBehaviour
{
	public WheelCollider rearWheel1;
	public WheelCollider rearWheel2;
	public WheelCollider frontWheel1;
	public WheelCollider frontWheel2;
}
