/*
 * Spins the object about its local z axis at rotSpeed degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelfRotate : MonoBehaviour {
	public float rotSpeed;

	void Update () {
		transform.Rotate (0, 0, Time.deltaTime * rotSpeed);
	}
}
