/*
 * Turns this object toward the main camera each frame, then flips it 180 degrees about up.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    private Transform myTransform;
    private Transform cam;

    void LateUpdate()
    {
        myTransform.LookAt(cam);
        myTransform.Rotate(Vector3.up, 180);
    }

    void Start()
    {
        myTransform = this.transform;
        cam = Camera.main.transform;
    }
}
