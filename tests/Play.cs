using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, in a data folder of its own, and steps its frames.</summary>
public static class Play
{
    public static string Data;
    public static readonly List<(string text, LogType type)> Log = new List<(string, LogType)>();

    static readonly List<(FieldInfo field, object value)> initial = new List<(FieldInfo, object)>();

    static Play()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add((text, type));
        foreach (Type t in typeof(SceneManager).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) initial.Add((f, f.GetValue(null)));
    }

    /// <summary>A new start: the game's static state as a new process has it, the scene built and awake.</summary>
    public static void Start(string data = null, Action beforeBegin = null)
    {
        if (data == null && Data != null) Directory.Delete(Data, true);
        Data = data ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
        CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
        foreach (var (field, value) in initial)
        {
            if (value is Array a) Array.Clear(a);
            else if (value is System.Collections.IList list) list.Clear();
            field.SetValue(null, value);
        }
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Log.Clear();
        GameScene.Build();
        beforeBegin?.Invoke();
        Engine.Begin();
    }

    public static void Seconds(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds / Engine.frameTime); i > 0; i--) Engine.Step();
    }

    /// <summary>Behind the granted entitlement, past the title to the hammer shop.</summary>
    public static void ToShop(string data = null)
    {
        Start(data);
        PastTitle();
    }

    /// <summary>From the title of a started scene, behind the granted entitlement, to the hammer shop.</summary>
    public static void PastTitle()
    {
        Oculus.Platform.Entitlements.GrantForTest();
        Seconds(0.2f);
        Input.PressKey(KeyCode.Space);
        Seconds(1.1f);
    }

    /// <summary>Holds a controller so that its laser points at the target.</summary>
    public static void Aim(OVRInput.Controller hand, Transform target)
    {
        Transform rig = GameObject.Find("CameraRig").transform;
        var local = new Vector3(hand == OVRInput.Controller.RHand ? 0.2f : -0.2f, -0.3f, 0.3f);
        Quaternion look = Quaternion.LookRotation(target.position - rig.TransformPoint(local)) * Quaternion.Inverse(Quaternion.Euler(10, 0, 0));
        OVRInput.SetControllerPose(hand, local, Quaternion.Inverse(rig.rotation) * look);
    }

    /// <summary>Points the laser at a UI object and pulls and releases the trigger.</summary>
    public static void Click(OVRInput.Controller hand, Transform target)
    {
        OVRInput.RawAxis1D trigger = hand == OVRInput.Controller.RHand ? OVRInput.RawAxis1D.RIndexTrigger : OVRInput.RawAxis1D.LIndexTrigger;
        Aim(hand, target);
        Seconds(0.05f);
        OVRInput.SetAxis(trigger, 1f);
        Seconds(0.05f);
        OVRInput.SetAxis(trigger, 0f);
        Seconds(0.05f);
    }

    /// <summary>Past the shop's start button into a round.</summary>
    public static void ToPlay(string data = null)
    {
        ToShop(data);
        StartRound();
    }

    /// <summary>From the hammer shop, the start button and the fade into a round.</summary>
    public static void StartRound()
    {
        Ui("Canvas1/SelectHammerPannel/StartBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Seconds(1.6f);
    }

    /// <summary>Holds the right hammer level, its head over a point at a height, for one frame.</summary>
    public static void HammerAt(Vector3 point, float height)
    {
        Transform rig = GameObject.Find("CameraRig").transform;
        Vector3 controller = point + new Vector3(0, height, -0.31f);
        OVRInput.SetControllerPose(OVRInput.Controller.RHand, rig.InverseTransformPoint(controller), Quaternion.Euler(25, 0, 0));
        Engine.Step();
    }

    /// <summary>Lifts the right hammer over a target, then brings its head down on it.</summary>
    public static void Strike(Transform target, float lift = 0.3f, float height = 0.03f)
    {
        for (int i = 0; i < 5; i++) HammerAt(target.position, lift);
        HammerAt(target.position, height);
    }

    /// <summary>Steps frames until the condition holds, for at most the seconds given.</summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        for (int i = (int)(seconds / Engine.frameTime); i > 0 && !condition(); i--) Engine.Step();
        Assert.True(condition(), "not reached in " + seconds + " s");
    }

    public static Transform Ui(string path) => GameObject.Find("Canvases").transform.Find(path);

    public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    public static GameObject Manager => GameObject.Find("GameManager");

    /// <summary>Nothing the scripts ran threw.</summary>
    public static void NoExceptions() => Assert.DoesNotContain(Log, l => l.type == LogType.Exception);
}
