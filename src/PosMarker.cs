using UnityEngine;

// marks a position in the scene (spawn points of player and fleer)
public class PosMarker : MonoBehaviour
{
}
