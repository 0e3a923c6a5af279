/*
 * Deactivates its object after about a hundred Update calls, because passedTime grows 0.1 per
 * frame regardless of frame time; resets the count for later reactivation.
 */
using UnityEngine;

public class HideText : MonoBehaviour
{
    private float passedTime = 0;
    private float totTime = 10;

    void Start() {

    }
    // Update is called once per frame
    void Update()
    {
        passedTime += 0.1f;

        if (passedTime >= totTime) {
            passedTime = 0;
            this.gameObject.SetActive(false);
        }
    }
}
