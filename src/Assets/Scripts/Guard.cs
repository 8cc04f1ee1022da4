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
    private int targetWaypointsIndex;
    private bool newWaypointAdded = false;
    private int newWaypointIndex;

    void Start()
    {
        int waypointCount = pathHolder.childCount;

        waypoints = new List<Vector3>(waypointCount);

        for (int i = 0; i < waypointCount; i++)
        {
            waypoints.Insert(i, pathHolder.GetChild(i).position);
            waypoints[i] = new Vector3(waypoints[i].x, transform.position.y, waypoints[i].z);
        }

        StartCoroutine(FollowPath());
    }

    IEnumerator FollowPath()
    {
        transform.position = waypoints[0];


        targetWaypointsIndex = 1;
        Vector3 targetWaypoints = waypoints[targetWaypointsIndex];


        while (true)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetWaypoints, speed * Time.deltaTime);
            if (transform.position == targetWaypoints)
            {

                targetWaypointsIndex = (targetWaypointsIndex + 1) % waypoints.Count;
                targetWaypoints = waypoints[targetWaypointsIndex];
                yield return new WaitForSeconds(waitTime);
            }
            if (newWaypointAdded && targetWaypointsIndex >= newWaypointIndex)
            {
                newWaypointAdded = false;
                waypoints.RemoveAt(newWaypointIndex);
                targetWaypointsIndex--;
            }
            yield return null;
        }
    }

    public void AddWaypoint(Vector3 newWaypointPosition)
    {
        if (newWaypointAdded)
        {
            targetWaypointsIndex = newWaypointIndex - 1;
            waypoints.RemoveAt(newWaypointIndex);
        }
        newWaypointIndex = targetWaypointsIndex + 1;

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
