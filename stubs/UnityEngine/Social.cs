// Stands in for the UnityEngine.SocialPlatforms namespace, which src imports but does not use.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}
}
