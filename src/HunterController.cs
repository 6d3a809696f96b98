using UnityEngine;

/// <summary>
/// Start and the collision handlers forward to the base, so registration and status tracking still
/// run.
/// </summary>
public class HunterController : CharacterInterface
{
    public string[] coinTags;

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    new void OnCollisionEnter2D(Collision2D collision)
    {
        base.OnCollisionEnter2D(collision);
    }
    new void OnCollisionExit2D(Collision2D collision)
    {
        base.OnCollisionExit2D(collision);
    }
}
