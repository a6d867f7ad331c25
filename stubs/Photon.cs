// Stand-in for Photon PUN (classic API) with one client: an RPC calls the [PunRPC] method on this object at once.
using System;
using System.Linq;
using UnityEngine;

namespace Photon {
  public class MonoBehaviour : UnityEngine.MonoBehaviour {
    public PhotonView photonView => GetComponent<PhotonView>();
  }
}

public class PhotonView : Component {
  public bool isMine;

  public void RPC(string methodName, PhotonTargets target) {
    foreach (var c in gameObject.components.ToList())
      if (Engine.Method(c, methodName)?.IsDefined(typeof(PunRPC), false) == true) Engine.Call(c, methodName);
  }
}

public enum PhotonTargets { AllBuffered }

public class PunRPC : Attribute { }

public static class PhotonNetwork {
  public static string playerName;

  public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
}
