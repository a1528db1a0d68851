/*
 * Persistent flag recording whether the intro logo has already been shown.
 */
using UnityEngine;

public class IntroLogoFlag : Dratetix.PersistentSingleton<IntroLogoFlag> {
	public bool shown;
}
