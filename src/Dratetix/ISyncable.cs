/*
 * Local persistence contract with paired reads and writes of stored state.
 */
namespace Dratetix
{
  /// <summary>
  /// Serializable and persistable memory model
  /// Store user game data locally
  /// </summary>
  public interface ISyncable
  {
    void readLocal();
    void writeLocal();
  }
}
