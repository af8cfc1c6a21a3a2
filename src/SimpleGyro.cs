/*
 * Reads the device gyroscope in each physics step, multiplies its attitude by a fixed
 * per-orientation rotation into curAttitude, keeps the raw attitude's x Euler angle, and logs and
 * draws the values. Start puts a new "camParent" object between this transform and its old parent,
 * with a set tilt for landscape-left or portrait screens.
 */
using UnityEngine;

public class SimpleGyro : MonoBehaviour {
    private bool gyroVisible;
    private Gyroscope gyro;
    private Quaternion rotFix = Quaternion.identity;
    public Quaternion curAttitude;
    public float eulerAngleX = 0;

    // Use this for initialization
    void Start () 
    {
        // Without gyroscope support, every gyro member is skipped and gyro stays unset.
        gyroVisible = SystemInfo.supportsGyroscope;
        if (gyroVisible) {
            gyro = Input.gyro;
            gyro.enabled = true;
        }

        // The new parent is placed at this object's position, so the child's world position is
        // unchanged when reparented.
        Transform temp = this.transform.parent;
        GameObject go = new GameObject("camParent");
        go.transform.position = transform.position;
        this.transform.parent = go.transform;
        go.transform.parent = temp;

        // Only LandscapeLeft and Portrait get a tilt; any other orientation leaves the parent's
        // default rotation.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
            go.transform.eulerAngles = new Vector3(90, 90f, 0);
        } else if (Screen.orientation == ScreenOrientation.Portrait) {
            go.transform.eulerAngles = new Vector3(90, 180, 0);
        }

        // Each value is a rotation about z: 90° for LandscapeLeft (0.7071 is sin 45°) and 180° for
        // Portrait. Other orientations keep the identity.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
            rotFix = new Quaternion(0, 0, 0.7071f, 0.7071f);
        } else if (Screen.orientation == ScreenOrientation.Portrait) {
            rotFix = new Quaternion(0, 0, 1, 0);
        }
    }

    public bool isVisible() {
        return gyroVisible;
    }

    /// <summary>
    /// AttachGyro and DetachGyro toggle reading, and only where a gyroscope exists.
    /// </summary>
    public void AttachGyro() {
        if (gyroVisible) {
            gyro.enabled = true;
        }
    }

    public void DetachGyro() {
        if (gyroVisible) {
            gyro.enabled = false;
        }
    }
    
    // Update is called once per frame
    void FixedUpdate ()
    {
        if (gyroVisible) {
            // rotFix is multiplied on the right, so it rotates the attitude in its own local
            // frame.
            Quaternion camRot = gyro.attitude * rotFix;

            Debug.Log("CamRot :" + camRot.ToString());
            curAttitude = camRot;

            // Taken from the raw attitude, not from the corrected curAttitude.
            eulerAngleX = gyro.attitude.eulerAngles.x;
            Debug.Log("eulerAngles :" + gyro.attitude.eulerAngles.ToString());

            Debug.Log("============================");
        }
        else
        {

        }
    }

    void OnGUI() {
        if (!gyroVisible) {
            return;
        }
        GUI.Box(new Rect(5, 5, 500, 50), "eulerAngles :" + gyro.attitude.eulerAngles.ToString());
        GUI.Box(new Rect(5, 35, 500, 50), "attitude :" + gyro.attitude.ToString());
        GUI.Box(new Rect(5, 65, 500, 50), "camRot :" + curAttitude.ToString());
        GUI.Box(new Rect(5, 95, 500, 50), "gravity :" + gyro.gravity.ToString());
    }


}
