/*
 * Empty component with no members.
 */
using UnityEngine;
using UnityEngine.UI;


public class YIGuiBotton : MonoBehaviour
{

}
