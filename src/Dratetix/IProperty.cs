/*
 * A stat keyed by PropertyName that holds an int or a bool. It can be updated, compared through
 * RelationType, report its percent of a target, and be saved locally, or saved only when dirty.
 */
using UnityEngine;


namespace Dratetix
{
  public interface IProperty
  {
    PropertyName                 Name{ get; }

    void        update( int value, bool isIncrement = false );
    void        update( bool value );
    void        reset();
    void        setDirty();
    float       percent( int intTarget, bool boolTarget );
    bool        satisfies( RelationType rel, int refInteger, bool refBool );
    void        writeLocal();
    void        writeDirtyLocal();
    void        readLocal();
  }
}
