using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks the agent around patrolWaypoints in order, pausing patrolWaitTime seconds at each one, and
/// wraps from the last waypoint back to the first.
/// </summary>
public class BasicGuyAI : MonoBehaviour
{
    public Transform[] patrolWaypoints;           // All the waypoints where the enemy patrols.

    public float patrolSpeed = 2f;                // The nav mesh agent's speed when patrolling.
    public float patrolWaitTime = 1f;             // How long the enemy waits at each waypoint.

    private NavMeshAgent nav;                     // Reference to the NavMeshAgent component.
    private float patrolTimer;                    // A timer for the duration between switching waypoints.
    private int waypointIndex;                    // A counter for the current waypoint.


    void Awake ()
    {
        // Set up the references.
        nav = GetComponent <NavMeshAgent> ();
    }


    void Update ()
    {
        Patrolling ();
    }


    /// <summary>
    /// Runs every frame and reassigns the destination every frame, even when it has not changed.
    /// patrolWaypoints must hold at least one entry, or the final indexing throws.
    /// </summary>
    void Patrolling ()
    {
        // Set an appropriate speed for the NavMeshAgent.
        nav.speed = patrolSpeed;

        // If near the next waypoint or there is no destination...
        if (nav.remainingDistance <= nav.stoppingDistance)
        {
            // ... increment the timer.
            patrolTimer += Time.deltaTime;

            // If the timer exceeds the wait time...
            if (patrolTimer >= patrolWaitTime)
            {
                // ... increment the wayPointIndex.
                if (waypointIndex == patrolWaypoints.Length - 1)
                    waypointIndex = 0;
                else
                    waypointIndex++;

                // Reset the timer.
                patrolTimer = 0;
            }
        }
        else
            // If not near a destination, reset the timer.
            patrolTimer = 0;

        // Set the destination to the patrolWayPoint.
        nav.destination = patrolWaypoints [waypointIndex].position;
    }
}
