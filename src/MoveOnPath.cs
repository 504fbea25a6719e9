/*
 * Move jumps to the first point, and Update then walks the rest at speed points a second, firing
 * the started, per-frame position and ended events. Hide stops the walk and deactivates the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>Moves its image along a path at a steady speed, telling where it is each frame.</summary>
public class MoveOnPath : MonoBehaviour
{
    /// <summary>Screen points a second.</summary>
    public float speed = 300;
    public UnityEvent onMoveStarted = new UnityEvent();
    public UnityEvent<Vector2> onMoveUpdate = new UnityEvent<Vector2>();
    public UnityEvent onMoveEnded = new UnityEvent();

    private List<Vector2> path;
    private int next;
    private bool moving;

    public void Move(List<Vector2> points)
    {
        if (points.Count == 0)
        {
            return;
        }
        // The points are copied, so later changes to the caller's list do not affect a walk in
        // progress.
        path = new List<Vector2>(points);
        // The walk starts at path[0], so the next target is point 1; a one-point path ends on the
        // first Update.
        next = 1;
        transform.position = path[0];
        moving = true;
        onMoveStarted.Invoke();
    }

    void Update()
    {
        if (!moving)
        {
            return;
        }
        Vector2 position = transform.position;
        float step = speed * Time.deltaTime;
        // One frame can pass several points. At speed 300 and deltaTime 0.1 the step is 30: a
        // point 10 away is reached, and the remaining 20 are spent moving toward the next point.
        while (step > 0 && next < path.Count)
        {
            Vector2 offset = path[next] - position;
            if (offset.magnitude <= step)
            {
                position = path[next];
                step -= offset.magnitude;
                next++;
            }
            else
            {
                position = position + offset.normalized * step;
                step = 0;
            }
        }
        transform.position = position;
        onMoveUpdate.Invoke(position);
        if (next >= path.Count)
        {
            moving = false;
            onMoveEnded.Invoke();
        }
    }

    public void Hide()
    {
        moving = false;
        gameObject.SetActive(false);
    }
}
