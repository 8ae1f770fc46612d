using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour
{
    GameObject ball1;
    // Start is called before the first frame update
    void Start()
    {
        // Find returns null if no active object is named "Sphere1".
        ball1 = GameObject.Find("Sphere1");

        LeanTween.rotateAround(ball1, Vector3.forward, -90f, 1.0f);
        // After a one-second delay the move repeats forever; -1 means no repeat limit.
        LeanTween.move(ball1, new Vector3(2f, 0, 7f), 1.0f).setDelay(1f).setRepeat(-1);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
