/*
 * Measures the rendered width of text by placing characters into the given TextMesh and reading
 * the renderer's bounds. Each character's width is cached in a hashtable, and the constructor
 * seeds the cache with the widths of space and 'a'. Every measurement overwrites the mesh text and
 * then restores it.
 */
using UnityEngine;
using System.Collections;


public class TextSize
{
	private TextMesh textMesh;
	private new Renderer renderer;
	private Hashtable dict;
	
	public TextSize( TextMesh tm )
	{
		textMesh = tm;
		renderer = tm.renderer;
		dict = new Hashtable();
		getSpace();
	}
	
	private void getSpace(){
		// get width of space
		string text = textMesh.text;
		
		textMesh.text = "a";
		float aWidth = renderer.bounds.size.x;
		
		textMesh.text = "a a";
		// The renderer does not report a lone space's width, so it is derived. For example, if "a"
		// measures 0.5 and "a a" measures 1.3, the space is 1.3 - 1.0 = 0.3.
		float spaceWidth = renderer.bounds.size.x - (2f * aWidth);
		
		MonoBehaviour.print("char< > " + spaceWidth );
		
		dict.Add( ' ' , spaceWidth );
		dict.Add( 'a' , aWidth );
		textMesh.text = text;
	}
	
	public float GetTextWidth( string s )
	{
		char[] chars = s.ToCharArray();
		float totalWidth = 0f;
		float charWidth;
		char c;
		
		// cache current text
		string temp = textMesh.text;
		
		for( int i = 0 ; i < chars.Length; i++ )
		{
			c = chars[i];
			if( dict.ContainsKey(c) )
			{
				totalWidth += (float)dict[c];
			}
			else
			{
				// An uncached character is rendered alone, measured and added to the cache, so
				// each character is measured once.
				textMesh.text = "" + c;
				charWidth = renderer.bounds.size.x;
				dict.Add( c , charWidth );
				totalWidth += charWidth;
			}
		}
		
		textMesh.text = temp;
		return totalWidth;
	}
	
	public float width
	{
		get{
			return GetTextWidth( textMesh.text );
		}
	}
	
	public float height
	{
		get{
			return renderer.bounds.size.y;
		}
	}
}
