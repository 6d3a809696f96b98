/*
 * Moves this object around a loop shaped like a stadium, fitted inside the parent RectTransform:
 * two horizontal straights joined by two half circles whose diameter is the rect's shorter side.
 * currentPosition is the fraction of a lap and grows by speed each second. Each update turns this
 * object so that its local up axis points outward from the loop.
 */
using UnityEngine;

public class MocController : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// Measured in laps, so 0.5 is halfway round; any real value works because UpdatePosition wraps
    /// it into 0–1.
    /// </summary>
    public float currentPosition;

    public RectTransform parent;

    Rigidbody2D rigidbody;
    /// <summary>
    /// NaN marks that the object has not been placed yet.
    /// </summary>
    Vector2 lastPosition = new Vector2(float.NaN, float.NaN);

    private void Start()
    {
        this.rigidbody = this.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        this.currentPosition += this.speed * Time.deltaTime;
        this.UpdatePosition();
    }

    public void UpdatePosition()
    {
        float shortSize = Mathf.Min(this.parent.rect.width, this.parent.rect.height);
        // Both half circles together form one full circle, so their length is π × shortSize.
        float bottomSize = shortSize * Mathf.PI;

        float longSize = Mathf.Max(this.parent.rect.width, this.parent.rect.height);
        float spaceSize = longSize - shortSize;

        // For example, a 4×2 rect gives shortSize 2 and spaceSize 2, so the lap is 2π + 4, about
        // 10.28 units.
        float totalPerimeter = bottomSize + spaceSize * 2;

        // The C# % operator keeps the sign of its left operand, so negative values are shifted up
        // by 1; for example, -0.25 becomes 0.75 and 1.25 becomes 0.25.
        float currentPosition = this.currentPosition % 1;
        if (currentPosition < 0)
        {
            currentPosition += 1;
        }
        float currentSize = currentPosition * totalPerimeter;

        // A lap starts at the middle of the top straight. It runs right for half a straight, then
        // round the right half circle, left along the whole bottom straight, round the left half
        // circle, and back along the top to the start.
        float spaceRightStartSize = spaceSize / 2;
        float upperLeftLoopStartSize = spaceRightStartSize + bottomSize / 2;

        float spaceLeftStartSize = upperLeftLoopStartSize + spaceSize;
        float lowerRightLoopStartSize = spaceLeftStartSize + bottomSize / 2;


        Vector2 worldPosition;
        Vector2 worldDirection;
        if (currentSize < spaceRightStartSize)
        {
            worldPosition = parent.TransformPoint(this.parent.rect.center + new Vector2(currentSize, shortSize / 2));
            worldDirection = parent.TransformDirection(new Vector2(0, 1));
        }
        else if (currentSize < upperLeftLoopStartSize)
        {
            // The angle runs from 90 to -90 degrees, top to bottom of the right half circle.
            float rotateAngle = -((currentSize - spaceRightStartSize) / (bottomSize / 2) - .5f) * 180;
            float rotateSin = Mathf.Sin(rotateAngle * Mathf.Deg2Rad);
            float rotateCos = Mathf.Cos(rotateAngle * Mathf.Deg2Rad);

            worldPosition = parent.TransformPoint(this.parent.rect.center + new Vector2(spaceSize / 2, 0) + new Vector2(rotateCos * shortSize / 2, rotateSin * shortSize / 2));
            worldDirection = parent.TransformDirection(new Vector2(rotateCos, rotateSin));
        }
        else if (currentSize < spaceLeftStartSize)
        {
            Vector2 positionOffSet = this.parent.rect.center + new Vector2(spaceSize / 2, -shortSize / 2);
            positionOffSet.x -= (currentSize - upperLeftLoopStartSize);
            worldPosition = parent.TransformPoint(positionOffSet);
            worldDirection = parent.TransformDirection(new Vector2(0, -1));
        }
        else if (currentSize < lowerRightLoopStartSize)
        {
            // The angle goes from -90 at the bottom through -180 to -270 at the top, travelling
            // round the left half circle.
            float rotateAngle = ((spaceLeftStartSize - currentSize) / (bottomSize / 2) - .5f) * 180;
            float rotateSin = Mathf.Sin(rotateAngle * Mathf.Deg2Rad);
            float rotateCos = Mathf.Cos(rotateAngle * Mathf.Deg2Rad);

            worldPosition = parent.TransformPoint(this.parent.rect.center - new Vector2(spaceSize / 2, 0) + new Vector2(rotateCos * shortSize / 2, rotateSin * shortSize / 2));
            worldDirection = parent.TransformDirection(new Vector2(rotateCos, rotateSin));
        }
        else
        {
            // currentSize - totalPerimeter runs from -spaceSize/2 up to 0, closing the top
            // straight back to the start point.
            worldPosition = parent.TransformPoint(this.parent.rect.center + new Vector2(currentSize - totalPerimeter, shortSize / 2));
            worldDirection = parent.TransformDirection(new Vector2(0, 1));
        }

         // On the first placement the Vector2 becomes a position with z = 0; later updates keep
         // the object's current z.
         if (float.IsNaN(this.lastPosition.x))
        {
            transform.rotation = Quaternion.FromToRotation(new Vector2(0, 1), worldDirection);
            this.transform.position = worldPosition;
            this.lastPosition = worldPosition;
            return;
        }
        transform.rotation = Quaternion.FromToRotation(new Vector2(0, 1), worldDirection);
        this.transform.position = new Vector3(worldPosition.x, worldPosition.y, transform.position.z);

        this.lastPosition = worldPosition;

    }


}
