/*
 * Base for scene components that report the Team they belong to.
 */
using Evolution;
using UnityEngine;

namespace Evolution
{
  public abstract class InteractiveObject : MonoBehaviour
  {
    public abstract Team Team { get; }
  }
}
