using UnityEngine;
public class EnemyRenderer : MonoBehaviour
{
    /// <summary>
    /// Unity calls this when no camera sees this renderer anymore.
    /// </summary>
    void OnBecameInvisible()
    {
        parent.Remove();
    }
    /// <summary>
    /// Must be assigned, or leaving view throws.
    /// </summary>
    public Enemy parent;
}
