using UnityEngine;

public class CDumpArrow : MonoBehaviour
{
	float		m_fR;


	// Use this for initialization
	void Start()
	{
		m_fR = Time.time;
	}

	// Update is called once per frame
	public void Update()
	{
		// Kept pinned to its parent's origin every frame until it removes itself after 5 seconds.
		transform.localPosition = Vector3.zero;

		if (Time.time - m_fR > 5.0f)
		{
			Destroy(transform.gameObject);
		}
	}

	public void SetRotation(Quaternion quatRot)
	{
		transform.rotation = quatRot;
	}
}
