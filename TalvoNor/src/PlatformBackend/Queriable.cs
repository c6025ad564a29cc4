/*
 * Entry points for a filter chain: both the static method and the property return a new, empty
 * Queriable<T> for QueryBuilder.Property to start on.
 */
namespace ElviDex.SDK.PlatformBackend
{
  public static class Queriable
  {
    public static Queriable<T> Start<T>() where T : new()
    {
      return new Queriable<T>();
    }
  }

  public class Queriable<T> : IQueriable<T> where T : new()
  {
    public static Queriable<T> Start { get { return new Queriable<T>(); } }
  }
}
