/*
 * Registration channels with explicit values zero to three, so reordering the members keeps their
 * values.
 */
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	public enum RegistrationType
	{
		FACEBOOK = 0, 
		EMAIL = 1,
		TWITTER = 2,
		INSTAGRAM = 3,
	}
}
