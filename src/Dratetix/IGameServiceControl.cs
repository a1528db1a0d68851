/*
 * Game service contract: it is set up with a service id, registers achievement ids and connects,
 * then shows leaderboards or achievements, posts scores, unlocks achievements and increments
 * progress by percent.
 */
using UnityEngine;

namespace Dratetix
{
  public interface IGameServiceControl
  {
    void initialize( string service_id );
    void addAchievement( string id );
    void connect();
    void disconnect();
    void showLeaderboard( string name );
    void showAchievement();
    void loadAchievements();
    float getAchievementPercent( string id );
    void uploadScore( string name, int score );
    void unlock( string name );
    void increment( string name, int percent );
  }
}
