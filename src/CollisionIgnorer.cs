/*
 * On Start, stops physics collisions between every pair of the listed colliders, then removes
 * itself.
 */
using UnityEngine;

public class CollisionIgnorer : MonoBehaviour
{
    public Collider2D[] colliders;
    void Start()
    {
        // Stopping i at Length-1 and starting j at i+1 visits each unordered pair once; for
        // example, 3 colliders give (0,1), (0,2) and (1,2).
        for (int i = 0; i < colliders.Length - 1; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                Physics2D.IgnoreCollision(colliders[i], colliders[j]);
            }
        }
        Destroy(this);
    }

    
}
