/*
 * Moves a guard around a closed loop of points taken from pathHolder's children, pausing waitTime
 * at each. Start flattens the points to the guard's height and starts FollowPath, a coroutine that
 * runs for the object's lifetime. AddWaypoint splices one temporary point right after the current
 * target, and FollowPath takes it out of the list again once the guard heads for it, so each
 * detour happens once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Guard : MonoBehaviour

{
    public float speed = 5;
    public float waitTime = .3f;
    public Transform pathHolder;

    private List<Vector3> waypoints;
    private int targetWaypointIndex;
    private bool newWaypointAdded = false;
    private int newWaypointIndex;

    void Start()
    {
        int waypointCount = pathHolder.childCount;

        waypoints = new List<Vector3>(waypointCount);

        for (int i = 0; i < waypointCount; i++)
        {
            // Inserting at index i into a list of i items appends; the Y is then replaced so the
            // guard never climbs or sinks between points.
            waypoints.Insert(i, pathHolder.GetChild(i).position);
            waypoints[i] = new Vector3(waypoints[i].x, transform.position.y, waypoints[i].z);
        }

        StartCoroutine(FollowPath());
    }

    IEnumerator FollowPath()
    {
        transform.position = waypoints[0];


        targetWaypointIndex = 1;
        Vector3 targetWaypoint = waypoints[targetWaypointIndex];


        while (true)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetWaypoint, speed * Time.deltaTime);
            if (transform.position == targetWaypoint)
            {

                targetWaypointIndex = (targetWaypointIndex + 1) % waypoints.Count;
                targetWaypoint = waypoints[targetWaypointIndex];
                yield return new WaitForSeconds(waitTime);
            }
            // Example: heading for index 2, a noise inserts at 3. On reaching 2 the index becomes
            // 3, and the local target holds the inserted position. The point is removed and the
            // index drops to 2, so after the detour the guard goes on to the old index 3.
            if (newWaypointAdded && targetWaypointIndex >= newWaypointIndex)
            {
                newWaypointAdded = false;
                waypoints.RemoveAt(newWaypointIndex);
                targetWaypointIndex--;
            }
            yield return null;
        }
    }

    public void AddWaypoint(Vector3 newWaypointPosition)
    {
        // A second noise before the first detour starts replaces the pending point instead of
        // adding another.
        if (newWaypointAdded)
        {
            targetWaypointIndex = newWaypointIndex - 1;
            waypoints.RemoveAt(newWaypointIndex);
        }
        newWaypointIndex = targetWaypointIndex + 1;

        waypoints.Insert(newWaypointIndex, newWaypointPosition);
        newWaypointAdded = true;

    }

    void OnDrawGizmos()
    {

        Vector3 startPosition = pathHolder.GetChild(0).position;
        Vector3 previousPosition = startPosition;
        foreach (Transform waypoint in pathHolder)
        {
            Gizmos.DrawSphere(waypoint.position, .3f);
            Gizmos.DrawLine(previousPosition, waypoint.position);
            previousPosition = waypoint.position;
        }
        Gizmos.DrawLine(previousPosition, startPosition);


    }


}
