/*
 * Plays particle bursts: the grand effect lights each emitter with its sound 0.3 seconds apart,
 * holds 1.5 seconds and then stops them all, while the combo effect runs its one emitter for a
 * second.
 */
using UnityEngine;
using System.Collections;

public class FireworkControl : MonoBehaviour 
{
	public int grandRepeatNum = 2;
	public ParticleEmitter[] grandEffect;
	private AudioSource[] grandSfx;
	public ParticleEmitter comboEffect;

	private float emitInterval = 0.3f;
	private float stopWaitTime = 1.5f;
	private float comboEffectTime = 1f;
	
	// Use this for initialization
	void Start() 
	{
		// Pairs each emitter with the AudioSource on its own object by index; Start must run
		// before showGrandEffect uses them.
		grandSfx = new AudioSource[grandEffect.Length];
		for (int i = 0; i < grandEffect.Length; ++i)
		{
			grandSfx[i] = grandEffect[i].gameObject.GetComponent<AudioSource>();
		}
	}
	
	public void showGrandEffect()
	{
		StartCoroutine(emitGrandEffect());
	}
	
	public void showComboEffect()
	{
		StartCoroutine(emitComboEffect());
	}
	
	private IEnumerator emitGrandEffect()
	{
		int i;
		for (i = 0; i < grandEffect.Length; ++i)
		{
			grandEffect[i].emit = true;
			grandSfx[i].Play();
			yield return new WaitForSeconds(emitInterval);
		}
	
		yield return new WaitForSeconds(stopWaitTime);
		
		for (i = 0; i < grandEffect.Length; ++i)
		{
			grandEffect[i].emit = false;
		}
	}
	
	private IEnumerator emitComboEffect()
	{	
		comboEffect.emit = true;
		yield return new WaitForSeconds(comboEffectTime);
		comboEffect.emit = false;
	}
}
