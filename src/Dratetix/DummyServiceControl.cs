/*
 * Satisfies IGameServiceControl without any service. Calls do nothing and every achievement
 * reports zero progress. connect immediately raises PlayServiceInitialized with false, the same
 * event AndroidPlayControl raises when it is already connected or when a connection attempt
 * finishes.
 */
namespace Dratetix {
	public class DummyServiceControl : SingletonBase<DummyServiceControl>, IGameServiceControl
	{
		/** \see IGameServiceControl#initialize() **/
		public void initialize(string service_id)
		{
		}
		
		/** \see IGameServiceControl#addAchievement(string) **/
		public void addAchievement(string id)
		{
		}
		
		/** \see IGameServiceControl#connect() **/
		public void connect()
		{
			TitleControl.Events.trigger(Dratetix.EventName.PlayServiceInitialized, this, false);
		}
		
		/** \see IGameServiceControl#disconnect() **/
		public void disconnect()
		{
		}
		
		/** \see IGameServiceControl#showLeaderboard(name) **/
		public void showLeaderboard(string name)
		{
		}
		
		/** \see IGameServiceControl#showAchievement() **/
		public void showAchievement()
		{
		}
		
		/** \see IGameServiceControl#loadAchievements() **/
		public void loadAchievements()
		{
		}
		
		/** \see IGameServiceControl#getAchievementPercent(name) **/
		public float getAchievementPercent(string id)
		{
			// With zero progress, the store's loadAchievements never unlocks or raises anything
			// from this service.
			return 0f;
		}

		/** \see IGameServiceControl#uploadScore(name, score) **/
		public void uploadScore(string name, int score)
		{
		}
		
		/** \see IGameServiceControl#unlock(name) **/
		public void unlock(string name)
		{
		}
		
		/** \see IGameServiceControl#increment(name, score) **/
		public void increment(string name, int percent)
		{
		}
	}
}
