/*
 * Holds the pooled object's transform, which InfoPool activates, hides and reparents.
 */
using UnityEngine;

public class IPoolInfo
{
    public Transform tsf;
}
