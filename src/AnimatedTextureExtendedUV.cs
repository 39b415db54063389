using UnityEngine;

// Reference link: http://wiki.unity3d.com/index.php?title=AnimatedTextureExtendedUV

public class AnimatedTextureExtendedUV : MonoBehaviour
{
	private int targetFrame = -1;
	public int startingFrameIndex = 0;
	private int frameIndex;
  public int colCount = 4; //changeable from the editor
  public int rowCount = 4; //changeable from the editor
	public int totalCells = 4; //changeable from the editor
  public int fps = 10;
 
  private Vector2 offset;
 
    void Awake()
    {
        SetFrame(startingFrameIndex);
    }
    
    /// <summary>
    /// A frame requested before the renderer exists stays pending and is retried each Update.
    /// </summary>
    void Update()
    {
        if(fps > 0)
        {
    UpdateSpriteAnimation();
        }

		if(targetFrame >= 0)
		{
			if(TrySetFrame())
			{
			}
		}
    }
	
	// Update our rendering
	void UpdateSpriteAnimation()
	{
		// Update animation frame based on framein seconds
		int setIndex = (int) (Time.time * fps);
		// The frame follows global time, so every instance with the same fps shares its phase. For
		// example, fps 10 at 2.35 s gives 23, and 23 % 16 = 7.
		setIndex = setIndex % totalCells;

		SetFrame(setIndex);
	}
	
	// Go to a specified frame in our animation
	public void SetFrame(int index)
	{
		targetFrame = index;
		TrySetFrame();
	}

	private bool TrySetFrame()
	{
		if(renderer)
		{
			int setIndex = targetFrame;

			// Out-of-range frames are dropped, not retried.
			if(setIndex < 0 || setIndex >= totalCells)
			{
				TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "Out of bounds on AnimatedTextureExtendedUV: " + name);
				targetFrame = -1;
				// Stop trying to set the frame, it's impossible
				return true;
			}

			frameIndex = setIndex;

			float sizeX = 1.0f / colCount;
			float sizeY = 1.0f / rowCount;
			Vector2 size =  new Vector2(sizeX, sizeY);

			int u = setIndex % colCount;
			int v = setIndex / colCount;

			float posX = u*size.x;
			// Cells count from the top-left while texture V runs upwards. On a 4x4 sheet, frame 5
			// has u = 1 and v = 1, giving offset (0.25, 0.5).
			float posY = 1.0f-size.y-(v*size.y);

			Vector2 offset = new Vector2(posX, posY);

			//the material can be set like material or sharedMaterial
			foreach(Material mat in renderer.materials)
			{
				mat.SetTextureOffset ("_MainTex", offset);
				mat.SetTextureScale ("_MainTex", size);
			}

			// Clear the target frame as we've reached it
			targetFrame = -1;
		}
		else
		{
			// Keep trying, renderer not ready
			return false;
		}

		// Frame updated
		return true;
	}

	public int GetFrame()
	{
		return frameIndex;
	}
}
