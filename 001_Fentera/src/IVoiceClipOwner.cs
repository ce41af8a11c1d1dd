/*
 * Owns voice clips and redeclares ToString as an interface member.
 */
using System.Collections.Generic;

public interface IVoiceClipOwner
{
	IEnumerable<IVoiceClip> VoiceClips { get; }

	string ToString();
}
