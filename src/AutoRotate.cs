/*
 * Spins its object by adding speed times frame time to a stored Euler angle, and Start seeds that
 * angle from the current rotation.
 */
using UnityEngine;

/// <summary>
/// Auto rotate.
/// 自动旋转组件
/// </summary>
public class AutoRotate : MonoBehaviour {

	private Vector3 rot = new Vector3( 0,0,0);
	[SerializeField]
	private Vector3 speed = new Vector3( 0,0,0);
	
	public Vector3 Rot
	{
		get{ return rot; }
		set{ rot = value;
			transform.localEulerAngles = rot;}
	}

	void Start()
	{
		rot = this.transform.localEulerAngles;
	}
	
	public Vector3 Speed
	{
		set{ speed = value; }
	}
	
	// Update is called once per frame
	void Update () {
		if( speed.magnitude > 0 )
			rot += speed * Time.deltaTime;
		
		// Applied even at zero speed, so rotation changes made elsewhere are overwritten unless
		// they go through Rot.
		transform.localEulerAngles = rot;
	}
}
