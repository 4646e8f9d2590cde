/*
 * Holds a container's splash cover and its areas in fill order.
 */
using UnityEngine;

namespace BeadSort.StageLv.Mono
{
public class Container : MonoBehaviour
{
    [Header("防溅盖板")]
    public GameObject cover;
    
    [Header("容器区域顺序")]
    public Area[] areas;
}
}
