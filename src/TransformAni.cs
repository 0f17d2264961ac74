using UnityEngine;

public class TransformAni : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Velocities are per second, scaled by frame time so speed is independent of frame rate.
        transform.localPosition += aniPos * Time.deltaTime;
        transform.localEulerAngles += aniAngles * Time.deltaTime;
    }

    public Vector3 aniPos;
    public Vector3 aniAngles;
    
}
