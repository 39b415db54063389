/*
 * Two-way horizontal alignment choice: Left is zero and Right is one.
 */
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	public enum Alignment
	{
		Left, 
		Right,
	}
}
