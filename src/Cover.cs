/*
 * A reusable asset holding a single coverAmount value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "cover", menuName = "Cover")]
public class Cover : ScriptableObject
{
    public float coverAmount;
}
