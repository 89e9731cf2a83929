using System.Collections.Concurrent;

namespace IXVEVO.SSF.Common
{
  /// <summary>
  /// The one cache that all controllers share. Controllers are created for each request, so this
  /// is how a result outlives its request.
  /// </summary>
  public class ResultCache : ICache<ScanResult>
  {
    public static readonly ResultCache Instance = new ResultCache();

    private readonly ConcurrentDictionary<string, ScanResult> _results = new ConcurrentDictionary<string, ScanResult>();

    private ResultCache()
    {
    }

    public ScanResult Get(string key)
    {
      ScanResult result;
      _results.TryGetValue(key, out result);
      return result;
    }

    public void Set(string key, ScanResult value)
    {
      _results[key] = value;
    }
  }
}
