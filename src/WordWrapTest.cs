/*
 * Wraps inspector-set test text into the attached GUIText, and Start throws if TestString is null.
 * WordWrapText fills lines greedily word by word, keeps explicit newlines and splits words longer
 * than a line into chunks. It then cuts the result to maxLines, ending the last kept line with
 * "...".
 */
#define LOG_DEBUG

using UnityEngine;
using System;
using TaldeVex.Core.Tools;


[RequireComponent( typeof( GUIText ) )]
public class WordWrapTest : MonoBehaviour
{
	public string TestString;
	public int TestLineWidth;
	public int TestMaxLines;
	
	void Start()
	{
		if( TestString == null )
		{
			throw new InvalidOperationException();
		}
		
		guiText.text = WordWrapText( TestString, TestLineWidth, TestMaxLines );
	}
	
	public string WordWrapText( string text, int lineWidth, int maxLines )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return string.Empty;
		}
		
		if( text[0] == '\n' )
		{
			text = " " + text;
		}
		
		int lineCount = 1;
		string[] words = text.Split( ' ', '\n' );
		string wrapped = string.Empty;
		string currentLine = string.Empty;
		// Holds the position in text of the separator after the last word, so the next word knows
		// whether a space or a newline preceded it.
		int separatorIndex = -1;
		
		foreach( string rawWord in words )
		{
			string word = rawWord.Trim();
			bool addSpace = false;
			
			if( separatorIndex > 0 )
			{
				if( text[separatorIndex] == '\n' )
				{
					wrapped += currentLine + "\n";
					currentLine = string.Empty;
					lineCount++;
				}
				else
				{
					addSpace = true;
				}
			}
			
			// The fit test is strict and ignores the pending space; with width 10, "hello world"
			// gives "hello" then "world", since 5+5 is not under 10.
			if( currentLine.Length + word.Length < lineWidth )
			{
				if( addSpace )
				{
					currentLine += " ";
				}
				currentLine += word;
			}
			else
			{
				if( currentLine.Length > 0 )
				{
					wrapped += currentLine + "\n";
					currentLine = string.Empty;
					lineCount++;
				}
				
				string remaining = word;
				// currentLine is empty here, so a 23-letter word at width 10 yields two full lines
				// and leaves 3 letters as the new current line.
				while( lineWidth > 0 && remaining.Length > lineWidth )
				{
					wrapped += currentLine + remaining.Substring( 0, lineWidth ) + "\n";
					currentLine = string.Empty;
					lineCount++;
					remaining = remaining.Substring( lineWidth );
				}
				currentLine += remaining;
			}
			
			separatorIndex += 1 + word.Length;
		}
		
		string result = wrapped + currentLine;
		
		if( maxLines > 0 && lineCount > maxLines )
		{
			string[] lines = result.Split( '\n' );
			string trimmed = string.Empty;
			for( int i = 0; i < maxLines - 1; i++ )
			{
				trimmed += lines[i] + "\n";
			}
			
			string lastLine = lines[maxLines - 1];
			// With width 10, the last kept line keeps at most 7 characters before "...".
			int keepLength = Math.Min( lastLine.Length, lineWidth - 3 );
			trimmed += lastLine.Substring( 0, keepLength ) + "...";
			
			result = trimmed;
			CoreLogger.LogDebug( this, "Trimmed to: " + result );
		}
		
		return result;
	}
}
