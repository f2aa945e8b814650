// Stand-in for Simple Waypoint System's hoMove: after StartMove() the object goes round its waypoints at its speed, facing the way it goes.
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public Vector3[] waypoints;
    public float speed = 5f;

    bool moving;
    int next;

    public void StartMove()
    {
        moving = true;
        next = 0;
    }

    void Update()
    {
        if (!moving || waypoints.Length == 0) return;
        Vector3 target = waypoints[next];
        Vector3 way = target - transform.position;
        float step = speed * Time.deltaTime;
        if (way.magnitude <= step)
        {
            transform.position = target;
            next = (next + 1) % waypoints.Length;
            return;
        }
        transform.LookAt(target);
        transform.position += way.normalized * step;
    }
}
