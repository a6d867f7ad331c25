/*
 * Only carries the product name set on the scene's ZalrefenSdk object.
 */
using UnityEngine;

public class ZalrefenSdk : MonoBehaviour {
  public string productName;
}
