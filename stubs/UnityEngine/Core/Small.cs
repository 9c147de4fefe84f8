// Stand-in for the Unity engine: small namespaces (Audio, Rendering, CrashLog, and using-only Assertions/Networking placeholders).
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion, string userId) { Debug.Log("CrashReporting.Init " + cloudProjectId); }
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert { }
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest { }
}
