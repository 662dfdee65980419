using UnityEngine;

/// <summary>
/// The emitters a badge or star starts when it appears: a lasting sparkle and a single burst.
/// </summary>
public class ParticlesContainer : MonoBehaviour
{
	public ParticleEmitter sparkling;
	public ParticleEmitter oneShot;
}
