// Stand-in for the Unity engine (UnityEngine.SocialPlatforms.GameCenter): the namespace that Lumpy
// imports; Game Center itself is not here.
namespace UnityEngine.SocialPlatforms.GameCenter {
	public class GameCenterPlatform { }
}
