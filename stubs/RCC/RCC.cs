// Stand-in for the car-controller package (the RCC* types): no physics and no cameras are drawn;
// each keeps the state it is given. The car's speed is what the caller sets.
using UnityEngine;

public class RCCCarController : MonoBehaviour
{
    public float speed;
    public bool changingGear;
    public bool reversing;
}

public class RCCUIController : MonoBehaviour
{
    public bool pressing;
}

public class RCCMobileButtons : MonoBehaviour
{
    public GameObject gasButton, brakeButton, handbrakeButton, rightButton, leftButton, boostButton;
}

public class RCCSkidmarks : MonoBehaviour
{
}

public class RCCDashboardInputs : MonoBehaviour
{
}

public class RCCCarCamera1 : MonoBehaviour
{
    public static RCCCarCamera1 instance;
    public Transform playerCar;

    void Awake()
    {
        instance = this;
    }

    public void GameStart()
    {
    }
}

public class RCCCamManager1 : MonoBehaviour
{
    public static RCCCamManager1 Instance;
    public RCCCarCamera1 carCamera;
    public int cameraChangeCount;
    public int cameraCount = 8;
    public bool passangerCameraOn;

    void Awake()
    {
        Instance = this;
    }

    // Steps to the next camera, and back to the first after the last.
    public void ChangeCamera()
    {
        cameraChangeCount = (cameraChangeCount + 1) % cameraCount;
    }

    public void PassangerCamera(bool on)
    {
        passangerCameraOn = on;
    }
}
