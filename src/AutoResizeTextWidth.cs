/*
 * Sets this UI object's width to its Text's preferred width, keeping the current height, whenever
 * the text differs from prevText.
 */
using UnityEngine;
using UnityEngine.UI;




public class AutoResizeTextWidth : MonoBehaviour {

	public RectTransform r;
	public Text t;

	string prevText = "";

	void Awake()
	{

		t = gameObject.GetComponent<Text>();
		r = gameObject.GetComponent<RectTransform>();
	}

	void Update()
	{
		if (prevText != t.text)
		{
			r.sizeDelta = new Vector2(t.preferredWidth, r.rect.height);
		}
	}


}
