/*
 * Base for tweens that a TweenController starts with Play and polls through IsActive.
 */
using UnityEngine;

public abstract class TweenEffect : MonoBehaviour
{
    public abstract bool IsActive { get; }
	public abstract void Play();
}
