using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class URLImage : MonoBehaviour
{
    public bool done;

    public WWW w;
    public RawImage rawImage;

    public void SetURLImage(string u)
    {
        // A newer request replaces the old one; disposing it first frees the previous download.
        if (w != null) w.Dispose();
        w = new WWW(u);
        StartCoroutine(WaitW(w));
    }

    IEnumerator WaitW(WWW w)
    {
        // Resumes once the download ends, successfully or not; on error the current texture is
        // kept. A download replaced by a newer one was disposed and is not read.
        yield return w;
        if (w != this.w) yield break;

        if (!string.IsNullOrEmpty(w.error)) print(w.error); // for debugging
        else rawImage.texture = w.texture;
    }


    void Awake()
    {
        rawImage = gameObject.GetComponent<RawImage>();
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
