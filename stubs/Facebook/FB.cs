// Stand-in for the Facebook SDK for Unity (sign-in; absent here, no network): Init makes the SDK's GameObject, which outlives scene loads; nobody signs in.
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		static GameObject plugin;

		/// <summary>Makes the SDK's object ("UnityFacebookSDKPlugin", kept across scene loads) unless it is alive.</summary>
		public static void Init()
		{
			if (plugin == null)
			{
				plugin = new GameObject("UnityFacebookSDKPlugin");
				Object.DontDestroyOnLoad(plugin);
			}
		}
	}
}
