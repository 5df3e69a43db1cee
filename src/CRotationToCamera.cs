using UnityEngine;

public class CRotationToCamera : MonoBehaviour
{
    public Camera lookingCamera;


    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        if (null == lookingCamera)
        {
            return;
        }

        // The rotation is copied, not aimed at the camera's position, so the sprite stays parallel
        // to the view plane.
        transform.rotation = lookingCamera.transform.rotation;
    }
}
