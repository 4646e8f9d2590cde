/*
 * A vacuum that plays an entry effect and then a looping effect, spins a node constantly, and
 * tilts its body toward the drag direction. On release the body eases back level.
 */
using UnityEngine;
using BeadSort.StageLv.Mono;

namespace BeadSort.StageLv.Mono.Vacuums
{
public class UFO : Vacuum
{
    [Header("特效切换时间")]
    public float fxTime = 1;
    
    [Header("进场特效")]
    public GameObject showUpFx;
    [Header("常时特效")]
    public GameObject commonFx;
    
    [Header("旋转节点")]
    public Transform rotRoot;
    [Header("旋转速度")]
    public float rotSpeed = 10;
    
    [Header("倾斜节点")]
    public Transform body;
    [Header("倾斜幅度")]
    public float tiltScale = 10;
    [Header("倾斜回弹系数")]
    [Range(0, 1)]
    public float tiltRate = 0.5f;
    [Header("屏蔽速度")]
    public bool isNormalize;
    
    public Vector3 tiltTarget;
    
    private void Awake()
    {
        showUpFx.SetActive(false);
        commonFx.SetActive(false);
    }
    public override void OnStageStart()
    {
        showUpFx.SetActive(true);
        
        // After fxTime seconds the entry effect is swapped for the looping one.
        Timer.SetTimeOut(ShowUpEnd, fxTime);
    }
    private void ShowUpEnd()
    {
        showUpFx.SetActive(false);
        commonFx.SetActive(true);
    }
    public override void OnInputUp(Vector2 point)
    {
        base.OnInputUp(point);
        tiltTarget.x = tiltTarget.z = 0;
    }
    public override void OnInputMove(Vector2 delta)
    {
        base.OnInputMove(delta);
        if (isNormalize)
        {
            // Normalizing keeps the tilt at tiltScale whatever the drag speed: delta (3, 4)
            // becomes (0.6, 0.8), and with tiltScale 10 that gives z -6 and x 8 degrees.
            Vector2 deltaNorm = delta.normalized;
            tiltTarget.z = -deltaNorm.x * tiltScale;
            tiltTarget.x = deltaNorm.y * tiltScale;
        }
        else
        {
            tiltTarget.z = -delta.x * tiltScale;
            tiltTarget.x = delta.y * tiltScale;
        }
    }
    
    private void Update()
    {
        rotRoot.Rotate(0, Time.deltaTime*rotSpeed, 0);
        // Closes tiltRate of the remaining gap each frame, so the easing speed depends on the
        // frame rate.
        body.localRotation = Quaternion.Lerp(body.localRotation, Quaternion.Euler(tiltTarget), tiltRate);
    }
}
}
