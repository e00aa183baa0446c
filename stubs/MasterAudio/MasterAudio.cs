// Stand-in for DarkTonic's Master Audio (the package is absent here, and there is no audio device): it logs and keeps the sounds that would play.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		/// <summary>Stand-in only: the sound groups playing, in the order they started.</summary>
		public static readonly List<string> Playing = new List<string>();

		public static void PlaySound(string soundGroupName)
		{
			Playing.Add(soundGroupName);
			Debug.Log("MasterAudio: play " + soundGroupName);
		}

		public static void StopAllOfSound(string soundGroupName)
		{
			Playing.RemoveAll(name => name == soundGroupName);
			Debug.Log("MasterAudio: stop " + soundGroupName);
		}
	}

	/// <summary>Marks a string field as naming a sound group (the inspector offers the groups).</summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class SoundGroupAttribute : PropertyAttribute
	{
	}
}
