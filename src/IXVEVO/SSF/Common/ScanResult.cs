using System;

namespace IXVEVO.SSF.Common
{
  /// <summary>
  /// A controller's result: how far it got, what it found and when.
  /// </summary>
  [Serializable]
  public class ScanResult
  {
    public int Progress { get; set; }
    public object Result { get; set; }
    public DateTime ResultDate { get; set; }
  }
}
