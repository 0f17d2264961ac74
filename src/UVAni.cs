using UnityEngine;

public class UVAni : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material gives this object its own material instance, so other users of the
        // shared material do not scroll.
        mat = gameObject.GetComponent<Renderer>().material;
        matVector = mat.mainTextureOffset;
    }

    // Update is called once per frame
    void Update()
    {
        // Offset is taken mod 1 each frame, so it wraps instead of growing until float precision
        // breaks the scroll.
        matVector += aniVector * Time.deltaTime;
        matVector = new Vector2(matVector.x - Mathf.Floor(matVector.x)
            , matVector.y - Mathf.Floor(matVector.y));
        mat.mainTextureOffset = matVector;
    }
    
    public Vector2 aniVector;

    Material mat;
    Vector2 matVector;
}
