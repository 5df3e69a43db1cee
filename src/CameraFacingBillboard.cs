/*
 * Each frame it faces the main camera, keeping only the yaw.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	void Update()
	{
		transform.LookAt( Camera.main.transform );
		transform.eulerAngles = new Vector3( 270, transform.eulerAngles.y, 180 );
	}
}
