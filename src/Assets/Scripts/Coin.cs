/*
 * A coin that, once the player comes within 3 units of a point 2 units above them, is pulled
 * toward that point each frame and deactivated on arrival. Reset restores its start position and
 * makes it collectible again.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    bool isConsumed;
    Vector3 homePos;

    // Start is called before the first frame update
    void Start()
    {
        homePos = transform.position;   
    }

    public void Reset()
    {
        transform.position = homePos;
        isConsumed = false;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 coinPos = transform.position;
        Vector2 pingupos = LevelMg.inst.player.transform.position + Vector3.up * 2f;
        float dist = (coinPos - pingupos).magnitude;
        if(dist < 3f && !isConsumed)
        {
            isConsumed = true;
        }

        if(isConsumed)
        {
            // Each step covers 12% of the remaining distance, so the coin slows as it closes in:
            // at dist 2 it moves 0.24.
            Vector2 newPos = Vector2.MoveTowards(coinPos, pingupos, dist * 0.12f);
            transform.position = newPos;

            if(dist < 0.5f)
            {
                gameObject.SetActive(false);    
            }

        }
        
    }
}
