/*
 * Puts one entry of textureSet, chosen by index, on one renderer material, after asserting that
 * the index lies within the array.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
    public Texture[] textureSet;
    public int materialIndex = 0;

	public void SetTexture(int setIndex)
	{       
        Global.Assert(setIndex >= 0 && setIndex < textureSet.Length, "TextureAnimator: Texture index out of range: " + setIndex + " from " + textureSet.Length + " [" + name + "]");
        renderer.materials[materialIndex].SetTexture("_MainTex", textureSet[setIndex]);
    }
}
