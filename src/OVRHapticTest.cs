/*
 * Builds one haptic clip at startup and plays it on a controller when a hand trigger is pressed.
 * Awake logs the haptics buffer and sample settings, shows them on the "DebugText" text mesh, then
 * fills a 160-sample clip with a sine wave shaped by an inspector-set envelope curve. Update sends
 * that clip to the left or right channel.
 */
using UnityEngine;

public class OVRHapticTest : MonoBehaviour
{
    private OVRHapticsClip _clip;

    [SerializeField]
    private AnimationCurve _ampEnv;


    // Use this for initialization
    void Awake()
    {
        Debug.Log(OVRHaptics.Config.MinimumBufferSamplesCount);
        Debug.Log(OVRHaptics.Config.MaximumBufferSamplesCount);
        Debug.Log(OVRHaptics.Config.OptimalBufferSamplesCount);
        Debug.Log(OVRHaptics.Config.SampleRateHz);
        Debug.Log(OVRHaptics.Config.SampleSizeInBytes);
        GameObject.Find("DebugText").GetComponent<TextMesh>().text 
            = OVRHaptics.Config.MinimumBufferSamplesCount + "\n" 
            + OVRHaptics.Config.MaximumBufferSamplesCount + "\n" 
            + OVRHaptics.Config.OptimalBufferSamplesCount + "\n" 
            + OVRHaptics.Config.SampleRateHz + "\n" 
            + OVRHaptics.Config.SampleSizeInBytes + "\n"
            ;

        // A clip of 160 samples. The loop below fills it to its Capacity and divides by it to
        // normalise position.
        _clip = new OVRHapticsClip(160);

        for (int i = 0; i < _clip.Capacity; ++i)
        {
            // Gives five full sine cycles over the clip, raised into the 0..1 range; for example,
            // i = 16 gives 16/160 × 5 × 2π = π, so sin is 0 and s is 0.5.
            float s = 0.5f + 0.5f * Mathf.Sin((float)i / _clip.Capacity * 5.0f * Mathf.PI * 2.0f);
            // The envelope is sampled at the clip position 0..1, so the curve is read over that
            // span.
            s *= _ampEnv.Evaluate((float)i / _clip.Capacity);
            // Scales the 0..1 amplitude to a byte sample from 0 to 255.
            _clip.WriteSample((byte)(s * 255.0f));
        }
    }

    public void Update()
    { 
        if (OVRInput.GetDown(OVRInput.Button.PrimaryHandTrigger, OVRInput.Controller.Active))
        {
            // The primary trigger drives the left channel, and the secondary trigger drives the
            // right.
            OVRHaptics.LeftChannel.Preempt(_clip);
        }

        if (OVRInput.GetDown(OVRInput.Button.SecondaryHandTrigger, OVRInput.Controller.Active))
        {
            OVRHaptics.RightChannel.Preempt(_clip);
        }
    }
}
