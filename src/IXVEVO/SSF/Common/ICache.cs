namespace IXVEVO.SSF.Common
{
  public interface ICache<T>
  {
    /// <summary>
    /// Returns the value stored under the key, or the default when there is none.
    /// </summary>
    T Get(string key);

    void Set(string key, T value);
  }
}
