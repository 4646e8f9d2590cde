/*
 * Generic base for a game's persistent root object. The first read of Instance creates a
 * GameObject kept across scene loads, adds T and runs OnInit. OnInit calls the init steps in a
 * fixed order, timing each with a stopwatch: config, data, resources, UI, input, audio,
 * controllers, game start and platform, and then Listen(true). Subclasses override those virtual
 * steps; the base builds a 3D UIMgr and an AudioMgr and installs dialog-based ads and Android
 * vibration into PlatformTools. Unity's pause, focus and quit callbacks are re-emitted as
 * LifeCycleEvent values on ec.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class FrameworkFacade<T> : MonoBehaviour, IFrameworkFacade where T : FrameworkFacade<T> {
    protected static T _instance;
    protected Camera _uiCamera;

    public abstract string projectName { get; }
    public static bool HasInstance { get { return _instance != null; } }
    /// <summary>
    /// Lazy creation: the name is read from the new component's projectName. _instance is set
    /// before OnInit runs, so code inside OnInit that reads Instance gets the same object instead
    /// of creating another.
    /// </summary>
    public static T Instance {
        get {
            if(_instance != null) {
                return _instance;
            } else {
                var obj = new GameObject();
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<T>();
                obj.name = _instance.projectName + "_ddol";
                _instance.OnInit();
                return _instance;
            }
        }
    }
    public EventCenter<object> ec { get; protected set; } = new EventCenter<object>();
    /// <summary>
    /// ui is always the 3D manager.
    /// </summary>
    public UIMgr ui { get { return ui3d; } }
    public UIMgr ui3d { get; protected set; }
    public UIMgr ui2d { get; protected set; }
    public Camera uiCamera { get { return _uiCamera; } }
    public AudioMgr audio { get; protected set; }

    public bool isSound { get; protected set; }
    public bool isVibrate { get; protected set; }

    public enum LifeCycleEvent {
        OnAppKill,
        OnAppHide,
        OnAppShow,
    }

    protected FrameworkFacade() { }
    protected virtual void OnDestroy() { }

    protected virtual void OnApplicationQuit() {
        ec.Emit(LifeCycleEvent.OnAppKill, null);
    }
    protected virtual void OnApplicationPause(bool isPause) {
        ec.Emit(isPause ? LifeCycleEvent.OnAppHide : LifeCycleEvent.OnAppShow, null);
    }
    /// <summary>
    /// Pause and focus both emit OnAppHide and OnAppShow, so listeners can receive the same event
    /// twice in a row.
    /// </summary>
    protected virtual void OnApplicationFocus(bool isFocus) {
        ec.Emit(isFocus ? LifeCycleEvent.OnAppShow : LifeCycleEvent.OnAppHide, null);
    }

    protected virtual void OnInit() {
        var sw = new Timer.Stopwatch("Game");
        sw.Record("ddol");
        InitConfig();
        sw.Record("cfg");
        InitData();
        sw.Record("data");
        InitRes();
        sw.Record("res");
        InitUI();
        sw.Record("ui");
        InitInput();
        sw.Record("input");
        InitAudio();
        sw.Record("audio");
        InitCtrlers();
        sw.Record("ctrler");
        // Runs before InitPlatform, so the ad and vibrate controllers are not yet installed in
        // PlatformTools during it.
        StartGameWithEndOfInit();
        sw.Record("endofinit");
        InitPlatform();
        sw.Record("platform");
        Listen(true);
        sw.Stop(true);
    }
    protected virtual void InitConfig() {

    }
    protected virtual void InitData() {

    }
    protected virtual void InitRes() {

    }
    protected virtual void InitUI() {
        ui3d = base.gameObject.AddComponent<UIMgr>();
        // The UI is laid out for a 750x1334 reference size in 3D mode.
        ui3d.Init(new UIMgr.Config() {
            createCfgs = Init_GetUIConfig(),
            width = 750,
            height = 1334,
            root = base.gameObject.transform,
            is3D = true
        });
        // The UI camera comes from the new UIMgr, and an optional light prefab is attached to it.
        _uiCamera = ui3d.camera;
        var lightObj = Resources.Load<GameObject>("Prefab/UI/Part/LightIn3D");
        if(lightObj) {
            Util.SetParent001(GameObject.Instantiate(lightObj), ui3d.camera);
        }
    }
    protected virtual void InitInput() {

    }
    protected virtual void InitAudio() {
        audio = new AudioMgr();
        var clips = Init_GetAudioClips();
        // One clip dictionary serves both channels; two AudioSources on this object keep effects
        // and music apart.
        audio.Init(new AudioMgr.Config() {
            seAs = base.gameObject.AddComponent<AudioSource>(),
            bgmAs = base.gameObject.AddComponent<AudioSource>(),
            seClips = clips,
            bgmClips = clips,
        });
    }
    protected virtual void InitCtrlers() {

    }
    protected virtual void InitPlatform() {
        PlatformTools.InitAD(InitPlatformAD());
        PlatformTools.InitVibrate(InitPlatformVibrate());
    }
    /// <summary>
    /// The base returns dialog-based ads built on ui, so InitUI must run before InitPlatform.
    /// </summary>
    protected virtual IADCtrler InitPlatformAD() {
        return new FakeADCtrler(ui);
    }
    protected virtual IVibrateCtrler InitPlatformVibrate() {
        return new AndroidVibrateCtrler();
    }
    protected virtual Dictionary<string, UIMgr.CreateConfig> Init_GetUIConfig() {
        return new Dictionary<string, UIMgr.CreateConfig>();
    }
    protected virtual Dictionary<string, AudioClip> Init_GetAudioClips() {
        return new Dictionary<string, AudioClip>();
    }

    /// <summary>
    /// Looks up, in asmb, a type named nameSpace followed by each enum member name, and calls
    /// onType for each one found; types that are not found are skipped. nameSpace must include its
    /// trailing dot, e.g. "Game.UI." + "MainPanel".
    /// </summary>
    protected void GetUITypeWithEnum<E>(Assembly asmb, string nameSpace, Action<Type> onType) where E : Enum {
        var names = Enum.GetNames(typeof(E));
        for(int i = 0; i < names.Length; i++) {
            var type = asmb.GetType(nameSpace + names[i]);
            if(type == null)
                continue;
            onType(type);
        }
        return;
    }
    /// <summary>
    /// Keyed by name, so a repeated name replaces the earlier entry.
    /// </summary>
    protected void CollectUIDict(Dictionary<string, UIMgr.CreateConfig> dict, string path, string name, Type type) {
        dict[name] = new UIMgr.CreateConfig() {
            path = path,
            name = name,
            type = type
        };
    }

    protected virtual void StartGameWithEndOfInit() {

    }
    protected virtual void Listen(bool isOn) {

    }
    /// <summary>
    /// Takes the new and the old value; only the new one is used, and audio is muted while sound is
    /// off.
    /// </summary>
    protected virtual void On_isSound_VC(bool nv, bool ov) {
        isSound = nv;
        audio.mute = !isSound;
    }
    protected virtual void On_isVibrate_VC(bool nv, bool ov) {
        // Copies into PlatformTools.isVibrate, which gates every PlatformTools vibrate call.
        PlatformTools.isVibrate = isVibrate = nv;
    }

    public void LoadScene(string name) {
        try {
            // An exception from LoadScene is caught and handed to Console.Error instead of
            // propagating.
            SceneManager.LoadScene(name, LoadSceneMode.Single);
        } catch(Exception e) {
            Console.Error(e);
        }
    }

    /// <summary>
    /// In the callback ui.Fade receives, every panel is hidden before onFade runs; onFade must not
    /// be null.
    /// </summary>
    public void Fade(Action onFade) {
        ui.Fade(() => {
            ui.HideAllPanel();
            onFade();
        }, 0.25f);
    }
}
