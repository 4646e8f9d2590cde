/*
 * Sets up one stage scene. It chooses between the floor-texture look and the rotating
 * special-stage look, places the vacuum and container under their anchors, and gives the vacuum
 * its movement bounds. StartAnime then drops the vacuum in from above. Beads that leave the valid
 * trigger area or hit the floor are sent back through SetReDroping.
 */
using System;
using BeadSort.Config;
using DG.Tweening;
using PhysicsEx;
using UnityEngine;
using UnityEngine.UI;
namespace BeadSort.StageLv.Mono
{
public class Stage : MonoBehaviour
{
    [Header("镜头")]
    public Camera camera;
    [Header("特殊关背景")]
    public Image spBgImg;
    [Header("地板背景")]
    public Renderer floorRdr;
    [Header("移动范围限制")]
    public BoxCollider moveRangeBC;
    [Header("吸盘位置")]
    public Transform vacuumRoot;
    [Header("容器位置")]
    public Transform containerRoot;
    [Header("特殊关旋转")]
    public RotSelfY rotSelf;
    [Header("地板碰撞体")] 
    public CollisionEnter collisionEnter;
    [Header("有效区域碰撞体")] 
    public TriggerExit triggerExit;

    [Header("调试用")]
    public Config.Stage cfg;
    
    private void Awake()
    {
        // Both physics relays route into one handler, so floor hits and leaving the area are
        // treated alike.
        triggerExit.on = OnAnyTriggerExit;
        collisionEnter.on = OnAnyCollisionEnter;
    }
    public void Init(Sprite bgSp, Vacuum vacuum, Transform container, bool isSpStage)
    {
        spBgImg.sprite = bgSp;
        Init(vacuum, container, isSpStage);
    }
    public void Init(Texture bgTxr, Vacuum vacuum, Transform container, bool isSpStage)
    {
        floorRdr.material.mainTexture = bgTxr;
        // The floor variant also clears any rotation held by the spinning node.
        rotSelf.transform.rotation = Quaternion.identity;
        Init(vacuum, container, isSpStage);
    }
    private void Init(Vacuum vacuum, Transform container, bool isSpStage)
    {
        // The vacuum anchor stays hidden until StartAnime shows it.
        vacuumRoot.gameObject.SetActive(false);
        vacuum.bounds = new Bounds(moveRangeBC.center, moveRangeBC.size);//优化, 以免实时读取碰撞体信息
        moveRangeBC.enabled = false;//纯粹是想Hierarchy清晰些, 用完一次就隐藏碰撞体
        
        rotSelf.enabled = isSpStage;
        floorRdr.enabled = !isSpStage;
        
        spBgImg.transform.parent.parent.gameObject.SetActive(isSpStage);
        vacuum.SetParent001(vacuumRoot);
        container.SetParent001(containerRoot);
    }
    
    public Tween StartAnime()
    {
        vacuumRoot.gameObject.SetActive(true);
        var targetPos = vacuumRoot.position;
        var fromPos = targetPos;
        // The vacuum starts 10 units above its place and moves down over 1 second; callers can
        // chain on the returned tween.
        fromPos.y += 10;
        vacuumRoot.position = fromPos;
        return vacuumRoot.DOMove(targetPos, 1f);
    }
    
    private void OnAnyCollisionEnter(Collision other)
    {
        OnAnyTriggerExit(other.collider);
    }
    private void OnAnyTriggerExit(Collider other)
    {
        //其他物体
        if (!other.gameObject.name.StartsWith(Bead.KEY))
        {
            return;
        }
        var bead = other.gameObject.GetComponent<Bead>();
        if (!bead)
        {
            return;
        }
        bead.SetReDroping();
    }
    
    public Action<Bead> onBeadDropGround;
}
}
