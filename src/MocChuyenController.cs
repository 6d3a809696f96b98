using UnityEngine;

public class MocChuyenController : MonoBehaviour
{
    public int numberOfMoc;

    private void Start()
    {
        MocController moc = this.transform.GetComponentInChildren<MocController>();
        // Each copy runs the same loop at the same speed, a further 1/numberOfMoc of a lap along.
        for (int i = 1; i < this.numberOfMoc; i++)
        {
            MocController copy = Instantiate(moc, moc.transform.parent);
            copy.currentPosition = moc.currentPosition + (float)i / this.numberOfMoc;
        }
    }

    private void Update()
    {
    
    }
}
