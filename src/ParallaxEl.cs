/*
 * After Restart, places the element at its home plus factor times the main camera's travel since
 * then, keeping its z. With factor 0.5 and the camera 10 to the right, it sits 5 to the right.
 * Stop freezes it.
 */
using UnityEngine;

public class ParallaxEl : MonoBehaviour
{
    public float factor;

    Vector3 homePos;
    Vector3 camHomePos;
    bool isRunning;

    public void Restart()
    {
        homePos = transform.position;
        camHomePos = Camera.main.transform.position;
        isRunning = true;
    }

    public void Stop()
    {
        isRunning = false;
    }

    void LateUpdate()
    {
        if (!isRunning)
        {
            return;
        }
        Vector3 camMove = Camera.main.transform.position - camHomePos;
        transform.position = new Vector3(homePos.x + camMove.x * factor, homePos.y + camMove.y * factor, homePos.z);
    }
}
