/*
 * Moves its object on the x-z plane from the horizontal and vertical axes at speed units per
 * second.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class controls : MonoBehaviour {
  public float H;
  public float V;
  public int speed;

  void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
  {
    H = Input.GetAxis("Horizontal");
    V = Input.GetAxis("Vertical");
    transform.Translate(H * Time.deltaTime * speed, 0, V * Time.deltaTime * speed);
  }
}
