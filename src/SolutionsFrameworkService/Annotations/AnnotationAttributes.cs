using System;

namespace SolutionsFrameworkService.Annotations
{
  /// <summary>
  /// Indicates that
  /// the method contains formatting instructions for string (for example,
  /// it is passed to <see cref="string.Format(string,object[])"/> method).
  /// Use this attribute for custom wrappers for <see cref="string.Format(string,object[])"/>
  /// so that the check for format items will work.
  /// </summary>
  /// <example><code>
  /// [StringFormatMethod("message")]
  /// void ShowError(string message, params object[] args);
  /// // this method can be checked for wrong format inside
  /// </code></example>
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    /// <param name="formatParameterName">
    /// Specifies which parameter of an annotated method should be treated as format-string
    /// </param>
    public StringFormatMethodAttribute(string formatParameterName)
    {
      // Name of the parameter on the annotated method that holds the format string; it is stored
      // exactly as given and not checked here.
      FormatParameterName = formatParameterName;
    }
    public string FormatParameterName { get; private set; }
  }

  /// <summary>
  /// Marker with no members: only its presence on a parameter carries meaning.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute { }

  /// <summary>
  /// Indicates that the marked parameter is localizable.
  /// 
  /// <para>Use this attribute to decorate parameter of type <see cref="string"/>,
  /// to instruct code analysis engine, that a <see langword="String"/> argument of
  /// specific method invocation should be localized;</para>
  /// </summary>
  /// <example><code>
  /// public string Format([Localizable] string text, params object[] args)
  /// {
  /// 	return String.Format(text, args);
  /// }
  /// 
  /// void ShowError()
  /// {
  /// 	MessageBox.Show(Format("Unknown error"));
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// A bare [LocalizationRequired] means Required is true.
    /// </summary>
    public LocalizationRequiredAttribute() : this(true) { }
    public LocalizationRequiredAttribute(bool required)
    {
      Required = required;
    }

    /// <summary>
    /// The private setter means the flag is fixed once the attribute is constructed.
    /// </summary>
    public bool Required { get; private set; }
  }
}
