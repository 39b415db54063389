using UnityEngine;

public class TextureScroller : MonoBehaviour 
{
	public float speed;
	public bool vertical;
	
	private float offset;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Animate
		offset += speed * Time.deltaTime;
		
		// Wrapped at 1.0, one whole texture repeat, so the offset does not grow without limit.
		offset = Global.AnyWrap(offset, 1.0f);
		
		foreach(Material mat in renderer.materials)
		{
			mat.SetTextureOffset("_MainTex", new Vector2(vertical ? 0.0f : offset, vertical ? offset : 0.0f));
		}
	}
}
