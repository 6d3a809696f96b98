/*
 * Each frame, builds two Line2 segments from four scene transforms and draws them in yellow and
 * green. It marks their intersection with red horizontal and vertical rays only when intersec
 * returns a non-NaN x.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform line1_1;
    public Transform line1_2;

    public Transform line2_1;
    public Transform line2_2;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        Line2 line1 = new Line2(line1_1.transform.position, line1_2.transform.position);
        Line2 line2 = new Line2(line2_1.transform.position, line2_2.transform.position);

        Vector2 intersection = line1.intersec(line2);

        if (float.IsNaN(intersection.x) == false)
        {
            Debug.DrawRay(intersection, new Vector2(100, 0), Color.red);
            Debug.DrawRay(intersection, new Vector2(0, 100), Color.red);
        }

        Debug.DrawLine(line1.startPoint, line1.endPoint , Color.yellow);
        Debug.DrawLine(line2.startPoint, line2.endPoint , Color.green);

    }

}
