/*
 * Declares how a component receives a system of type T, and a class can implement it once for each
 * system it needs.
 */
namespace ZalveTec.Systems
{
  public interface CBComponent<T> where T : CBSystem
  {
    void RegisterSystem(T System);
  }
}
