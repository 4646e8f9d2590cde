/*
 * Moves a vacuum in the horizontal plane from input drags, clamped to bounds, and pulls beads of
 * its own color while input is held. Pressing enables the suction trigger; releasing disables it
 * and drops every bead it pulled. Matched beads are tracked by collider so that all of them can be
 * released at once.
 */
using System;
using System.Collections.Generic;
using PhysicsEx;
using UnityEngine;
using InputModule;

namespace BeadSort.StageLv.Mono
{
public class Vacuum : PhysicsEx.Base, IInputListener
{
    [Header("移动系数")]
    public float moveScale = 1;
    
    [Header("吸力触发器")]
    public Collider trg;
    [Header("吸力中心点")]
    public Transform center;
    [NonSerialized]
    public Bounds bounds;
    
    [Header("渲染组, 改变颜色")]
    public Renderer[] renderers;
    
    
    [Header("调试用")]
    public Config.ColorSet color;
    
    private bool isOn;
    private Dictionary<Collider, Bead> drawingBeads = new Dictionary<Collider, Bead>();
    
    public virtual void OnStageStart()
    {
    }
    public void SetColor(Config.ColorSet color)
    {
        this.color = color;
        SetColor(color.beadColor, color.beadEmiColor);
        // Calling Off here also leaves the trigger disabled until the first press.
        Off();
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
    
    protected override void OnAnyTriggerEnter(Collider other)
    {
        if (!other.gameObject.name.StartsWith(Bead.KEY))
        {
            return;
        }
        Bead bead = other.gameObject.GetComponent<Bead>();
        if (!bead)
        {
            return;
        }
        //颜色不符, 不吸
        if (bead.cfg.color != color)
        {
            return;
        }
        
        bead.SetDrawingOn(center);
        // Keyed by collider, so a bead that enters twice is stored once.
        drawingBeads[other] = bead;
    }
    protected override void OnAnyTriggerExit(Collider other)
    {
        if (!other.gameObject.name.StartsWith(Bead.KEY))
        {
            return;
        }
        Bead bead = other.gameObject.GetComponent<Bead>();
        if (!bead)
        {
            return;
        }
        // The bead stays in drawingBeads, so Off later calls SetDrawingOff on it again, which
        // repeats the release.
        bead.SetDrawingOff();
    }
    private void On()
    {
        trg.enabled = true;
        isOn = true;
    }
    private void Off()
    {
        trg.enabled = false;
        isOn = false;
        foreach (var bead in drawingBeads.Values)
        {
            bead.SetDrawingOff();
        }
        drawingBeads.Clear();
    }
    public virtual void OnInputDown(Vector2 point)
    {
        On();
    }
    public virtual void OnInputUp(Vector2 point)
    {
        Off();
    }
    public virtual void OnInputMove(Vector2 delta)
    {
        // Drag x maps to world x and drag y maps to world z: delta (2, -1) with moveScale 0.5
        // moves by (1, 0, -0.5) before clamping to bounds.
        Vector3 dir = new Vector3(delta.x*moveScale, 0, delta.y*moveScale);
        dir = transform.position + dir;
        transform.position = bounds.ClosestPoint(dir);
    }
}
}
