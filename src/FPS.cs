using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    private Text text;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Per-frame value with no averaging: a 0.02 s frame shows 50.
        float FPS = 1f / Time.deltaTime;
        text.text = "FPS: " + (int)FPS;
    }
}
