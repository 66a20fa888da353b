// Stand-in for the outside library's validation attributes checked on serialized fields.
using System;

namespace com.beltelor.LORVARELLib.validations {
  /// Marks a collection field that must hold at least one element.
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute { }
}
