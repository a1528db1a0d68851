/*
 * Object pool contract: size the pool, grow it, fetch and return ICachable objects, and reset it.
 */
namespace Dratetix
{
  public interface IObjectCache
  {
    void       initialize( int capacity );
    void       expand( int amount );

    ICachable  fetch();
    void       pushBack( ICachable obj );

    void       reset();
  }
}
