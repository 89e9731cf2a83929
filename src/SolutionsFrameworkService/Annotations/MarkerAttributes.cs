using System;

namespace SolutionsFrameworkService.Annotations
{
  /// <summary>
  /// Indicates that the value of the marked element can never be null.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public sealed class NotNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that a parameter is a path to a file or a folder. Not sealed: the MVC view
  /// attributes derive from it.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public class PathReferenceAttribute : Attribute { }
}
