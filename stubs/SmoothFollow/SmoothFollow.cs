// Stand-in for the SmoothFollow standard asset: while enabled, keeps its object behind and above its target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10f;
    public float height = 5f;

    void LateUpdate()
    {
        if (!target) return;
        Vector3 behind = Quaternion.Euler(0f, target.eulerAngles.y, 0f) * Vector3.back;
        transform.position = target.position + behind * distance + Vector3.up * height;
        transform.LookAt(target);
    }
}
