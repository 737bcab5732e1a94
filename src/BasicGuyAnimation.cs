using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The agent supplies the desired velocity and this class turns it into Animator parameters. Root
/// motion then feeds the animated movement back into the agent's velocity, so the agent never
/// rotates or moves on its own.
/// </summary>
public class BasicGuyAnimation : MonoBehaviour
{
    private NavMeshAgent navAgent;
    private Animator anim;

    public float angleDeadZone = 5f;
    private float speedDampTime = 0.1f;
    private float angularSpeedDampTime = 0.7f;
    private float angleResponseTime = 0.6f;

    private void Awake()
    {
        navAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        // Don't update rotation automatically
        navAgent.updateRotation = false;
        // change to radians
        angleDeadZone *= Mathf.Deg2Rad;
    }

    private void Update()
    {
        NavAnimSetup();
    }

    /// <summary>
    /// deltaPosition is the displacement for this frame, so dividing by deltaTime turns it into a
    /// velocity for the agent.
    /// </summary>
    void OnAnimatorMove()
    {
        // Drive the agent's velocity from the animation's movement
        navAgent.velocity = anim.deltaPosition / Time.deltaTime;
        // Update rotation to match the animation
        transform.rotation = anim.rootRotation;
    }

    void NavAnimSetup()
    {
        float speed;
        float angle;


        // Only the part of the desired velocity along the current facing counts. The magnitude is
        // unsigned, so a target directly behind still gives a positive speed.
        speed = Vector3.Project(navAgent.desiredVelocity, transform.forward).magnitude;

        angle = FindAngle(transform.forward, navAgent.desiredVelocity, transform.up);

        // Both values are in radians because Awake converted the dead zone; the default of 5
        // degrees is about 0.087. Small errors are snapped away here instead of being animated as
        // a turn.
        if (Mathf.Abs(angle) < angleDeadZone)
        {
            transform.LookAt(transform.position + navAgent.desiredVelocity);
            angle = 0f;
        }
        AnimationSetup(speed, angle);
    }

    float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
    {
        // If the vector is zero, return zero (no angle)
        if (toVector == Vector3.zero)
            return 0f;

        // We use Vector3.Angle to get the angle
        // but it doesn't know which direction we're turning, so
        // we use cross-product to figure out if we're
        // turning left (-1) or right (1), then multiply
        // those together.

        // Get the unsigned angle.
        float angle = Vector3.Angle(fromVector, toVector);
        // Get the cross product of the vectors.
        Vector3 normal = Vector3.Cross(fromVector, toVector);
        // The dot product of the normal with the upVector will be positive
        // if they are pointing the same direction.
        angle *= Mathf.Sign(Vector3.Dot(normal, upVector));

        // We need to return the angle in radians
        angle *= Mathf.Deg2Rad;
        return angle;
    }


    public void AnimationSetup(float speed, float angle)
    {
        // Angular speed is just our angle value over the response time.
        // Should be half a second or so (default is 0.6)
        float angularSpeed = angle / angleResponseTime;
        // Damping eases the Animator towards the new value instead of jumping to it.
        anim.SetFloat("Speed", speed, speedDampTime, Time.deltaTime);
        anim.SetFloat("AngularSpeed", angularSpeed, angularSpeedDampTime, Time.deltaTime);
    }

}
