/*
 * Comparison operators passed to IProperty.satisfies, numbered from LessThan at 0 to NotEqual at
 * 5.
 */
namespace Dratetix
{
  public enum RelationType
  {
    LessThan=0,
    GreaterThan,
    Equal,
    LessEqual,
    GreaterEqual,
    NotEqual
  }
}
