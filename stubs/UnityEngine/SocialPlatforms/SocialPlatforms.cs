// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces the game uses: the signed-in user and an
// achievement.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		bool completed { get; }
	}
}
