/*
 * Plain data holder for a conveyor's speed and direction; SimplePfCtrl reads conveyDir when
 * something lands on it.
 */
using UnityEngine;

public class ConveyProps : MonoBehaviour
{
    public float conveySpeed;
    public float conveyDir;

}
