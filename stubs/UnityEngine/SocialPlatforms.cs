// Stand-in for the Unity engine's UnityEngine.SocialPlatforms namespace: src only imports it, so it holds one empty type.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
