/*
 * Turns the object to the camera's rotation on every render, then adds a fixed random roll picked
 * once in Awake, with a matching "_SecondTex" offset.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour {

    public Transform mainCamTransform;

    public float angle;

    Vector3 r;

    Renderer rend;

    private void Awake()
    {
        rend = gameObject.GetComponent<Renderer>();
        angle = UnityEngine.Random.value * 360;

        // Since sin(a+90°) = cos a, the offset is 0.1 times (-sin a, -cos a); e.g. an angle of 90
        // gives (-0.1, 0).
        float x = -Mathf.Sin((angle)/180*Mathf.PI) * 0.1f;
        float y = -Mathf.Sin((angle + 90) / 180 * Mathf.PI) * 0.1f;


        rend.material.SetTextureOffset("_SecondTex", new Vector2(x, y));
        r = new Vector3(0, 0, angle);
    }

    void OnWillRenderObject() {
        mainCamTransform = Camera.current.transform;
        transform.eulerAngles = mainCamTransform.eulerAngles;
        transform.Rotate(r);
    }
}
