// Stand-in for Unity Standard Assets' CrossPlatformInput: hands on to the Input stand-in.
namespace UnityStandardAssets.CrossPlatformInput;

public static class CrossPlatformInputManager {
  public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);

  public static bool GetButtonDown(string name) => UnityEngine.Input.GetButtonDown(name);

  public static bool GetButtonUp(string name) => UnityEngine.Input.GetButtonUp(name);
}
