/*
 * Empty MonoBehaviour with no fields or methods; adding it to an object does nothing.
 */
using UnityEngine;

public class FloorCoroutine : MonoBehaviour {

}
