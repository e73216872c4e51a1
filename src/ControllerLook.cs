/*
 * Rotates an object from the controller's right stick: yaw when horizontal is set, pitch
 * otherwise. Stick values within 0.3 of center are ignored.
 */
using UnityEngine;

public class ControllerLook : MonoBehaviour {
    public bool horizontal;
    public float clampMax;
    public float clampMin;


	void Start () {
	}
	
	void Update () {
        if (horizontal)
        {
            doXlook();
        }
        else
        {
            doYlook();
        }
    }
    void doXlook()
    {
        if (Input.GetAxisRaw("Xbox360ControllerRightX") > 0.3f || Input.GetAxisRaw("Xbox360ControllerRightX") < -0.3f) {
            gameObject.transform.Rotate(new Vector3(0f, Input.GetAxisRaw("Xbox360ControllerRightX"), 0f));
        }
    }
    void doYlook()
    {
        float yRot = transform.rotation.eulerAngles.x;
        // Euler x reads from 0 to 360. Mapping values above 180 to negatives makes pitch
        // continuous around level, so 350 becomes -10, and clampMin and clampMax compare as signed
        // degrees.
        if (yRot > 180) //to work with the euler stuffs nicely
        {
            yRot = yRot - 360;
        }
        // Rotation stops only after a limit is passed, so pitch can overshoot clampMax or clampMin
        // by up to one frame's step.
        if (Input.GetAxisRaw("Xbox360ControllerRightY") > 0.3f && yRot < clampMax) {
            gameObject.transform.Rotate(new Vector3(Input.GetAxisRaw("Xbox360ControllerRightY"), 0f, 0f));
        }
        else if (Input.GetAxisRaw("Xbox360ControllerRightY") < -0.3f && yRot > clampMin)
        {
            gameObject.transform.Rotate(new Vector3(Input.GetAxisRaw("Xbox360ControllerRightY"), 0f, 0f));
        }

    }
}
