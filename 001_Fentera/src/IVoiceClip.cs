/*
 * Voice clip contract: its transform and AudioSource, play state, id, delay, time left, clips and
 * priority, plus Evaluate, a Play enumerator, Stop and loading from the profile.
 */
using System.Collections;
using UnityEngine;

public interface IVoiceClip
{
	Transform transform { get; }

	AudioSource Audio { get; }

	bool IsPlaying { get; }

	string Id { get; }

	float Delay { get; }

	float TimeLeft { get; }

	VoiceClip.Clip[] Clips { get; set; }

	VoiceClip.Priority ClipPriority { get; }

	void Evaluate();

	IEnumerator Play();

	void Stop();

	void LoadFromProfile();
}
