/*
 * Slides the assigned sprite back and forth between two targets, each computed as this object's
 * position minus an end-point offset. It reverses once the sprite is within 0.1 units of a target.
 * Clearing moving freezes the sprite in place, and it resumes toward the last chosen target.
 */
using UnityEngine;

public class CollectibleMovement : MonoBehaviour
{
    public Vector3 endPoint_1;
    public Vector3 endPoint_2;
    [HideInInspector] public bool moving = true;
    [SerializeField] private float speed;
    [SerializeField] private bool to1stEndPoint = true;
    [SerializeField] private GameObject sprite;
    // Update is called once per frame
    void Update()
    {
        if (moving) 
        {
            if (to1stEndPoint == true)
            {
                // Assigning the 2D result sets the sprite's z to 0.
                sprite.transform.position = Vector2.MoveTowards(sprite.transform.position, transform.position - endPoint_1, speed * Time.deltaTime);
            }
            else
            {
                sprite.transform.position = Vector2.MoveTowards(sprite.transform.position, transform.position - endPoint_2, speed * Time.deltaTime);
            }
            
            if (Vector2.Distance(sprite.transform.position, transform.position - endPoint_1) < 0.1f)
            {
                to1stEndPoint = false;
            }

            if (Vector2.Distance(sprite.transform.position, transform.position - endPoint_2) < 0.1f)
            {
                to1stEndPoint = true;
            }
        }
    }
}
