/*
 * Names the four columns of a list comparison.
 */
namespace PELTELOR.ElreVia.TMMonitoring
{
  enum ListCompareColumnType
  {
    Variable,
    CompareType,
    FirstValue,
    SecondValue
  };
}
