/*
 * An empty MonoBehaviour; adding it to an object changes nothing.
 */
using UnityEngine;

public class Custom_UnityARCameraManager : MonoBehaviour
{
}
