/*
 * A status label that rises at upSpeed and fades out, fading an optional clock icon with it, then
 * destroys itself once fully transparent.
 */
using UnityEngine;

public class StatusEffect : MonoBehaviour
{
	public float upSpeed;
	public float alphaSpeed;
	public bool isIcon;
	public tk2dSprite sprClock;
	
	tk2dTextMesh txtStatus;
	float alpha;
	
	// Use this for initialization
	void Start ()
	{
		txtStatus = gameObject.GetComponent<tk2dTextMesh>();
		alpha = 1f;
	}
	
	public void SetText(string text)
	{
		// The component is fetched again here because callers set the text right after
		// Instantiate, before Start has run.
		txtStatus = gameObject.GetComponent<tk2dTextMesh>();
		txtStatus.text = text;
		txtStatus.Commit();
	}

	// Update is called once per frame
	void Update ()
	{
		transform.Translate(new Vector3(0f,upSpeed * Time.deltaTime,0f));
		if(alpha > 0f) {
			// Alpha falls by alphaSpeed squared per second, so alphaSpeed 2 fades the label out in
			// 0.25 seconds.
			alpha -= alphaSpeed * alphaSpeed * Time.deltaTime;
			Color colour = txtStatus.color;
			colour.a = alpha;
			txtStatus.color = colour;
			
			if(isIcon == true) {
				Color color2 = sprClock.color;
				color2.a = alpha;
				sprClock.color = color2;
			}
		} else {
			GameObject.Destroy(gameObject);
		}
	}
}
