namespace IXVEVO.SSF.Common
{
  /// <summary>
  /// Error codes sent in the reply's message field. A code has no space: WrappedResult relies on
  /// that to tell a code from a readable message.
  /// </summary>
  public static class ErrorCodes
  {
    public const string MalformedOrigin = "MalformedOrigin";
    public const string OriginNotHp = "OriginNotHp";
    public const string InvalidJsonpCallback = "InvalidJsonpCallback";
    public const string UnknownErrorOccurred = "UnknownErrorOccurred";
    public const string ActionNotFound = "ActionNotFound";
    public const string ActionFailed = "ActionFailed";
    public const string ControllerNotFound = "ControllerNotFound";
    public const string ControllerNotProvided = "ControllerNotProvided";
  }
}
