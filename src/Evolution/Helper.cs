using UnityEngine;

namespace Evolution
{
  /// <summary>
  /// Transform hierarchy helpers.
  /// </summary>
  public static class Helper
  {
    /// <summary>
    /// Looks through all descendants of root, depth first, for the first one with this name; root
    /// itself is not compared. found is null when there is none.
    /// </summary>
    public static bool Search(Transform root, string name, out Transform found)
    {
      foreach (Transform child in root)
      {
        if (child.name == name)
        {
          found = child;
          return true;
        }

        if (Search(child, name, out found))
          return true;
      }

      found = null;
      return false;
    }

    /// <summary>
    /// Destroys every child of parent. Destroy takes effect at the end of the frame, so the
    /// children are still counted until then.
    /// </summary>
    public static void Clear(Transform parent)
    {
      foreach (Transform child in parent)
      {
        Object.Destroy(child.gameObject);
      }
    }
  }
}
