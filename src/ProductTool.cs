/*
 * The state of the goods tool bar: the placed good it works on.
 */
using UnityEngine;

public class ProductTool
{
    public GameObject current;
}
