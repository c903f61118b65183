/*
 * A linked node that holds a reference to the next node.
 */
using UnityEngine;

public class Node
{
    public Node nextNode;
}
