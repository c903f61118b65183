/*
 * Holds the image and text label that display an avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatar : MonoBehaviour
{
	public Image icon;
	public Text label;
}
