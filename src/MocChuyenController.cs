using UnityEngine;

public class MocChuyenController : MonoBehaviour
{
    public int numberOfMoc;

    private void Start()
    {
        MocController moc = this.transform.GetComponentInChildren<MocController>();
    }

    private void Update()
    {
    
    }
}
