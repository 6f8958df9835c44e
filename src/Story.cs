/*
 * A story's id and its tasks in order.
 */
using UnityEngine;

public class Story : MonoBehaviour
{
    public int id;
    public Task[] tasks;
}
