using UnityEngine;
using UnityEngine.UI;

public class RotSelfY : MonoBehaviour {

    public float speed;

    // Update is called once per frame
    void Update() {
        // Rewrites Euler angles each frame; near an X tilt of 90 degrees Unity may re-express the
        // angles and the spin can jump.
        var e = transform.eulerAngles;
        // Speed is in degrees per second and is independent of frame rate.
        e.y += Time.deltaTime * speed;
        transform.eulerAngles = e;
    }
}
