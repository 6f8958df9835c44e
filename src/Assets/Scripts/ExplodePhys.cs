using UnityEngine;

public class ExplodePhys : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Invoke("Explode", 1f);
    }

    void Explode()
    {
        // This also returns this object's own body, which gets a zero direction and so no push.
        Rigidbody2D[] rbs = GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D rb in rbs)
        {
            Transform trans = rb.gameObject.transform;
            
            Vector2 dir = (Vector2)trans.position - (Vector2)transform.position;
            Debug.DrawLine(transform.position, trans.position, Color.red, 1f);
            // The impulse grows with distance from the centre: a body 0.5 units away gets a force
            // of 20.
            rb.AddForce(dir * 40, ForceMode2D.Impulse);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

}
