using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    [HideInInspector] public Vector3 platformVel;
    Vector3 lastPos;

    void Start()
    {
        lastPos = transform.position;
    }

    // the scene moves the platform (Animator or tween); this measures its velocity
    void FixedUpdate()
    {
        platformVel = (transform.position - lastPos) / Time.deltaTime;
        lastPos = transform.position;
    }
}
