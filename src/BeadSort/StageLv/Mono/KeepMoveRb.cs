/*
 * Steers a rigidbody toward a target each frame, with velocity proportional to the remaining
 * offset, so it slows as it closes in.
 */
using PhysicsEx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BeadSort.StageLv.Mono
{
public class KeepMoveRb : MonoBehaviour
{
    /// <summary>
    /// Recomputes the static speed from the current gravity and config values.
    /// </summary>
    public static void Init()
    {
        speed = -Physics.gravity.y * GlobalConfig.Physics.beadDrawSpeedScale;
    }
    public Rigidbody rb;
    public Transform target;
    
    private void Update()
    {
        if (!target)
        {
            return;
        }
        
        // Example: with gravity 9.81 and a scale of 1, an offset of 0.5 gives about 4.9 units per
        // second.
        rb.velocity = (target.position - transform.position) * speed;
    }
    
    private static float speed = -Physics.gravity.y * GlobalConfig.Physics.beadDrawSpeedScale;
}
}
