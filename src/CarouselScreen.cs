/*
 * Shows one CarouselPage on a carousel slot by copying its textures and strings into the slot's
 * image renderers and text boxes, matched by index.
 */
using UnityEngine;

public class CarouselScreen : MonoBehaviour
{
	public GameObject[] images;
		
	public TextBox[] textFields;
	
	public void Update()
	{
	}
	
	public void SetScreen(CarouselManager.CarouselPage page)
	{
		// Null page arrays leave that part of the screen as it was; each screen array must be at
		// least as long as the page's arrays.
		if (page.images != null)
		{
			for (int i = 0; i < page.images.Length; i++)
			{
				// Because CarouselManager calls this every frame, a texture is assigned only when
				// it differs from the current one.
				if (images[i].renderer.material.GetTexture("_MainTex") != page.images[i])
				{
					images[i].renderer.material.SetTexture("_MainTex", page.images[i]);
				}
			}
		}

		if (page.textFields != null)
		{
			for (int i = 0; i < page.textFields.Length; i++)
			{
				textFields[i].SetText(page.textFields[i]);
			}
		}
	}

	public void ShowAuxScreen(bool show, Texture tex, bool fade)
	{
	}

	public void SetReportScreenText(string title, string body)
	{
	}
}
