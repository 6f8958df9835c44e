/*
 * Reports the player's ground collider entering and leaving this area to the player's Vehicle,
 * passing along this area, which holds windForce.
 */
using UnityEngine;

public class WindArea : MonoBehaviour
{
    public Vector2 windForce;
    private float gravityOld;

    private Vehicle vehic;
    
    public void Start ()
    {
        // The vehicle is fetched from the player object once at start.
        vehic = LevelMg.inst.player.GetComponent<Vehicle>();    
    }
    
    public void OnTriggerEnter2D (Collider2D collider)
    {
        if (collider.name == "GroundCollider")
        {
            vehic.OnWindAreaEnter(this);
        }
    }
    
    public void OnTriggerExit2D (Collider2D collider)
    {
        if (collider.name == "GroundCollider")
        {
            vehic.OnWindAreaExit(this);
        }
    }
}
