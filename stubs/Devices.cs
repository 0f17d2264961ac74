// Stand-in for the input devices and the headset integration (Input, KeyCode, OVRInput, OVRHaptics,
// OVRHapticsClip, OVRManager, OVRPlugin, XRSettings). There is no headset here: what a person would
// do with it (a pose, a trigger, a key, the dominant hand) is set through plain setters, and what the
// game sends to it (vibration, haptic clips, refresh rate, render scale) is kept to be read back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftControl,
        JoystickButton0
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>The key goes down in the next frame, for that frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool anyKeyDown => down.Count > 0;

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static float eyeTextureResolutionScale { get; set; } = 1f;
    }
}

public static class OVRInput
{
    public enum Controller
    {
        None,
        LTouch,
        RTouch,
        LHand,
        RHand,
        Active
    }

    public enum Button
    {
        None,
        PrimaryHandTrigger,
        SecondaryHandTrigger
    }

    public enum RawAxis1D
    {
        None,
        LIndexTrigger,
        RIndexTrigger
    }

    public enum Handedness
    {
        Unsupported,
        LeftHanded,
        RightHanded
    }

    static readonly Vector3[] positions = new Vector3[2];
    static readonly Quaternion[] rotations = new Quaternion[2];
    static readonly float[] frequencies = new float[2];
    static readonly float[] amplitudes = new float[2];
    static readonly Dictionary<RawAxis1D, float> axes = new Dictionary<RawAxis1D, float>();
    static HashSet<Button> pressed = new HashSet<Button>();
    static HashSet<Button> down = new HashSet<Button>();

    /// <summary>The hand the person set as dominant on the headset.</summary>
    public static Handedness dominantHand = Handedness.RightHanded;

    /// <summary>0 for the right controller, 1 for the left.</summary>
    static int Side(Controller c) => c == Controller.LTouch || c == Controller.LHand ? 1 : 0;

    /// <summary>Where the person holds a controller, relative to the tracking space.</summary>
    public static void SetControllerPose(Controller controller, Vector3 localPosition, Quaternion localRotation)
    {
        positions[Side(controller)] = localPosition;
        rotations[Side(controller)] = localRotation;
    }

    public static Vector3 GetLocalControllerPosition(Controller controller) => positions[Side(controller)];

    public static Quaternion GetLocalControllerRotation(Controller controller) => rotations[Side(controller)];

    public static void SetAxis(RawAxis1D axis, float value) => axes[axis] = value;

    public static float Get(RawAxis1D axis) => axes.TryGetValue(axis, out float v) ? v : 0f;

    /// <summary>The button goes down in the next frame, for that frame.</summary>
    public static void PressButton(Button button) => pressed.Add(button);

    public static bool GetDown(Button button, Controller controller) => down.Contains(button);

    public static Handedness GetDominantHand() => dominantHand;

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller)
    {
        frequencies[Side(controller)] = frequency;
        amplitudes[Side(controller)] = amplitude;
    }

    /// <summary>The last amplitude the game set on that controller.</summary>
    public static float GetControllerVibration(Controller controller) => amplitudes[Side(controller)];

    internal static void NextFrame()
    {
        down = pressed;
        pressed = new HashSet<Button>();
    }

    internal static void Reset()
    {
        for (int i = 0; i < 2; i++)
        {
            positions[i] = Vector3.zero;
            rotations[i] = Quaternion.identity;
            frequencies[i] = 0;
            amplitudes[i] = 0;
        }
        axes.Clear();
        pressed.Clear();
        down.Clear();
        dominantHand = Handedness.RightHanded;
    }
}

public static class OVRHaptics
{
    /// <summary>What the controllers' haptics take: one byte a sample at 320 samples a second.</summary>
    public static class Config
    {
        public static int SampleRateHz => 320;
        public static int SampleSizeInBytes => 1;
        public static int MinimumBufferSamplesCount => 1;
        public static int OptimalBufferSamplesCount => 20;
        public static int MaximumBufferSamplesCount => 256;
    }

    public static readonly OVRHapticsChannel LeftChannel = new OVRHapticsChannel();
    public static readonly OVRHapticsChannel RightChannel = new OVRHapticsChannel();

    internal static void Reset()
    {
        LeftChannel.preempted = null;
        RightChannel.preempted = null;
    }
}

public class OVRHapticsChannel
{
    /// <summary>The clip that last took the channel over.</summary>
    public OVRHapticsClip preempted;

    public void Preempt(OVRHapticsClip clip) => preempted = clip;
}

public class OVRHapticsClip
{
    public readonly byte[] Samples;
    public int Count { get; private set; }
    public int Capacity => Samples.Length;

    public OVRHapticsClip(int capacity)
    {
        Samples = new byte[capacity];
    }

    public void WriteSample(byte sample)
    {
        if (Count < Capacity) Samples[Count++] = sample;
    }
}

public class OVRDisplay
{
    public event Action RecenteredPose;

    /// <summary>The person recentres the view.</summary>
    public void RecenterPose() => RecenteredPose?.Invoke();
}

public static class OVRManager
{
    public static OVRDisplay display { get; internal set; } = new OVRDisplay();
}

public static class OVRPlugin
{
    public enum SystemHeadset
    {
        None,
        Oculus_Quest,
        Oculus_Quest_2
    }

    /// <summary>The headset this runs on.</summary>
    public static SystemHeadset systemHeadset = SystemHeadset.None;

    public static float systemDisplayFrequency { get; set; } = 60f;

    public static SystemHeadset GetSystemHeadsetType() => systemHeadset;
}
