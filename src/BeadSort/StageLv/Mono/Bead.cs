/*
 * Drives one bead through its life: dropping in by tween, lying free under physics, being pulled
 * toward a vacuum, falling back, or locked as correct. The state field gates the transitions, so
 * calls that arrive in the wrong state are ignored. dropTw holds the running drop tween so that
 * SetCorrectOn and OnRecycle can kill it. Physics is switched by toggling kinematic mode,
 * colliders, mass and the KeepMoveRb follower.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
namespace BeadSort.StageLv.Mono
{
public class Bead: MonoBehaviour,IRecycable
{
    public const string KEY = "[Bead]";//用来区分鼠标点击的哪种物体
    
    //为了Hierarchy清晰
    private static int c = 0;
    private void Awake()
    {
        // The static counter makes each name unique, and the KEY prefix is what Stage and Vacuum
        // test before calling GetComponent.
        name = $"{KEY}_{c++}_{name}";
    }

    //————————————————————————————————————————————————————————————————————
    public KeepMoveRb keepMove;
    [Header("渲染组, 颜色闪动")]
    public Renderer[] renderers;
    [Header("碰撞组")]
    public Collider[] colliders;
    [Header("调试用")]
    public State state;
    
    [Header("调试用")]
    public Config.BeadSet cfg;
    public void Init(Config.BeadSet cfg)
    {
        this.cfg = cfg;
        SetColor(cfg.color.beadColor, cfg.color.beadEmiColor);
        // Beads start heavy and are made light only while landing or being drawn.
        keepMove.rb.mass = GlobalConfig.Physics.beadMassHeavy;
    }
    
    private void SetCollider(bool isOn)
    {
        foreach (var col in colliders)
        {
            col.enabled = isOn;
        }
    }
    private void SetColor(Color color)
    {
        foreach (var rdr in renderers)
        {
            rdr.material.color = color;
        }
    }
    private void SetColor(Color color, Color emiColor)
    {
        foreach (var rdr in renderers)
        {
            var mtrl = rdr.material;
            mtrl.color = color;
            mtrl.SetColor("_EmissionColor", emiColor);
        }
    }
    private void Spark()
    {
        foreach (var rdr in renderers)
        {
            // Snaps to the twinkle color, then fades back to the bead color over 0.5 seconds.
            rdr.material.color = cfg.color.twinkleColor;
            rdr.material.DOColor(cfg.color.beadColor, 0.5f);
        }
    }
    //————————————————————————————————————————————————————————————————————
    public void SetReDroping()
    {
        // A bead that is already dropping or correct is left alone, so repeated floor hits or area
        // exits start only one re-drop.
        if (state == State.Droping)
        {
            return;
        }
        if (state == State.Correct)
        {
            return;
        }
        state = State.Droping;
        keepMove.enabled = false;
        Spark();
        
        // Waits 2 seconds before lifting the bead back; OnRecycle kills this sequence if the bead
        // is recycled in the meantime.
        dropTw = DOTween.Sequence()
        .AppendInterval(2f)
        .AppendCallback(ReDrop);
    }
    private void ReDrop()
    {
        keepMove.rb.isKinematic = true;
        SetCollider(false);
        
        var startPos = transform.position;
        // The target is halfway between the stage root and the drop point, and the final stop is
        // 0.5 above the drop point.
        var endPos = Vector3.Lerp(root.position, dropPos.position, 0.5f);
        var endPos2 = dropPos.position;
        endPos2.y += 0.5f;
        
        // Moves take 0.1 s per unit. The bead first goes straight up to the target height (5 units
        // up takes 0.5 s), then across to the target, then after a 0.5 s pause down onto the drop
        // point.
        float u = endPos.y - startPos.y;
        startPos.y = endPos.y;//归0
        dropTw = DOTween.Sequence()
        .Append(transform.DOMove(startPos, u*0.1f))
        .Append(transform.DOMove(endPos, (endPos - startPos).magnitude*0.1f))
        .AppendInterval(0.5f)
        .Append(transform.DOMove(endPos2, GlobalConfig.Stage.beadSpawnDropTime))
        .OnComplete(OnDropEnd);
    }
    public void SetDroping_Circle(Transform root, Transform pos, Vector3 startPos, Vector3 endPos, float orgDistance)
    {
        state = State.Droping;
        this.root = root;
        dropPos = pos;
        
        transform.SetParent001(root);
        transform.position = startPos;
        
        keepMove.enabled = false;
        keepMove.rb.isKinematic = true;
        
        Vector3 randomEndPos = UnityEngine.Random.onUnitSphere;
        randomEndPos *= 0.05f;
        randomEndPos.y = 0.5f;
        // Duration scales with distance, so beads in a ring all fall at the same speed: 3 units
        // out of a 6 unit original distance with a 1 s spawn time takes 0.5 s. The end point gets
        // up to 0.05 of sideways jitter and sits 0.5 above endPos.
        dropTw = transform
                .DOMove(endPos + randomEndPos, Vector3.Distance(startPos, endPos)/orgDistance * GlobalConfig.Stage.beadSpawnDropTime)
                .SetEase(Ease.Linear)
                .OnComplete(OnDropEnd);
    }
    public void SetDroping(Transform root, Transform pos)
    {
        state = State.Droping;
        this.root = root;
        dropPos = pos;
        
        transform.SetParent001(root);
        
        keepMove.enabled = false;
        keepMove.rb.isKinematic = true;
        
        dropTw = transform
                .DOMove(pos.position, GlobalConfig.Stage.beadSpawnDropTime)
                .SetEase(Ease.Linear)
                .OnComplete(OnDropEnd);
    }
    /// <summary>
    /// Hands the bead back to physics while it is light, with a sideways kick so that landed beads
    /// spread out.
    /// </summary>
    private void OnDropEnd()
    {
        dropTw = null;
        state = State.Free;
        SetCollider(true);
        keepMove.rb.isKinematic = false;
        
        keepMove.rb.mass = GlobalConfig.Physics.beadMassLight;
        // Both parts are in -1..1, so the kick points in any horizontal direction; a rare zero
        // vector normalizes to zero and the bead just drops.
        Vector3 randomVelocity = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)).normalized;
        keepMove.rb.velocity = randomVelocity * GlobalConfig.Physics.beadDropEndSpeed;
        
        PlatformTools.VibrateShortLight();

        // After 0.5 s the bead is made heavy again, but only if it is still free or correct; a
        // bead picked up in the meantime keeps the mass that its new state set.
        Timer.SetTimeOut(ResetMass_OnDropEnd, 0.5f);
    }
    private void ResetMass_OnDropEnd()
    {
        if (state == State.Correct
        || state == State.Free)
        {
            keepMove.rb.mass = GlobalConfig.Physics.beadMassHeavy;
        }
    }
    
    //————————————————————————————————————————————————————————————————————
    public void SetCorrectOn()
    {
        Spark();
        
        //掉落还没结束, 干掉
        if (state == State.Droping)
        {
            // Only a bead that is still dropping has a drop tween to cancel; otherwise the tween
            // would keep moving the bead after it is locked.
            if (dropTw != null && dropTw.IsActive())
            {
                dropTw.Kill();
                dropTw = null;
            }
        }
        
        state = State.Correct;
        // Kinematic mode and the follower both stay off, so the locked bead rests under physics
        // inside the stage root.
        transform.SetParent(root);
        
        keepMove.enabled = false;
        keepMove.rb.isKinematic = false;
        
        PlatformTools.VibrateShortHeavy();
    }
    public void SetCorrectOff()
    {
        state = State.Free;
    }
    //————————————————————————————————————————————————————————————————————
    public void SetDrawingOn(Transform target)
    {
        // A correct bead only flashes, and beads that are dropping or already being drawn ignore
        // the call.
        if (state == State.Correct)
        {
            Spark();
            return;
        }
        if (state == State.Droping)
        {
            return;
        }
        if (state == State.Drawing)
        {
            return;
        }
        state = State.Drawing;
        transform.SetParent(target);
        
        keepMove.target = target;
        keepMove.enabled = true;
        keepMove.rb.mass = GlobalConfig.Physics.beadMassLight;
        // Starts with an upward velocity equal to reversed gravity before the follower takes over.
        keepMove.rb.velocity = -Physics.gravity;
        PlatformTools.VibrateShortLight();
        
        // Colliders stay off for 0.1 s, and DrawDelay turns them back on only if the bead is still
        // being drawn.
        SetCollider(false);
        Timer.SetTimeOut(DrawDelay, 0.1f);
    }
    
    private void DrawDelay()
    {
        if (state != State.Drawing)
        {
            return;
        }
        SetCollider(true);
    }
    
    public void SetDrawingOff()
    {
        if (state == State.Correct)
        {
            return;
        }
        SetCollider(true);
        
        state = State.Falldown;
        transform.SetParent(root);
        
        keepMove.target = null;
        keepMove.enabled = false;
        keepMove.rb.mass = GlobalConfig.Physics.beadMassHeavy;
        // Releases the bead from the follower and pushes it downward at gravity's value.
        keepMove.rb.velocity = Physics.gravity;
    }
    
    //————————————————————————————————————————————————————————————————————
    public void OnRecycle()
    {
        if (dropTw != null)
        {
            if (dropTw.IsActive())
            {
                dropTw.Kill();
            }
            dropTw = null;
        }
    }
    private Transform root;
    private Transform dropPos;
    private Tween dropTw;
    
    
    //————————————————————————————————————————————————————————————————————
    public enum State
    {
        Droping,
        Free,
        Drawing,
        Correct,
        Falldown,
    }
}
}
