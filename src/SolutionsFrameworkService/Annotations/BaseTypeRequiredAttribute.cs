/*
 * Attribute that stores a Type in BaseType; it carries itself with typeof(Attribute), and
 * AllowMultiple lets a class hold several.
 */
using System;

namespace SolutionsFrameworkService.Annotations
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  [BaseTypeRequired(typeof(Attribute))]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    public BaseTypeRequiredAttribute([NotNull] Type baseType)
    {
      BaseType = baseType;
    }

    [NotNull] public Type BaseType { get; private set; }
  }
}
