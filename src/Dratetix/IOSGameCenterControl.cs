/*
 * Game-service control whose methods are all empty, so every call is accepted and ignored.
 */
namespace Dratetix
{
	public class IOSGameCenterControl : SingletonBase<IOSGameCenterControl>, IGameServiceControl
	{
		public void initialize(string service_id)
		{
		}
		
		public void addAchievement(string id)
		{
		}
		
		public void connect()
		{
		}

		public void disconnect()
		{
			// n/a
		}
		
		public void showLeaderboard(string name)
		{
		}
		
		public void showAchievement()
		{
		}
		
		public void loadAchievements()
		{
		}
		
		/// <summary>
		/// Always reports zero progress, whatever id is given.
		/// </summary>
		public float getAchievementPercent(string id)
		{
			return 0f;
		}
		
		public void uploadScore(string name, int score)
		{
		}
		
		public void unlock(string name)
		{
		}
		
		public void increment(string name, int percent)
		{
		}
		
		private void Start()
		{
			// SingletonBase does not keep its object across scene loads, so this keeps it alive
			// once Start runs.
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
