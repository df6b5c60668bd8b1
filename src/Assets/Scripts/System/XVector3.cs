/*
 * Exposes the six unit axis vectors as static properties backed by static fields. Vector3 is a
 * struct, so each getter hands out a copy and the stored values stay unchanged.
 */
using UnityEngine;

public static class XVector3 {
    static Vector3 rightVector3 = new Vector3(1, 0, 0);
    static Vector3 leftVector3 = new Vector3(-1, 0, 0);
    static Vector3 upVector3 = new Vector3(0, 1, 0);
    static Vector3 downVector3 = new Vector3(0, -1, 0);
    static Vector3 forwardVector3 = new Vector3(0, 0, 1);
    static Vector3 backVector3 = new Vector3(0, 0, -1);
     
    public static Vector3 right {
      get{  return rightVector3; }
    }

    public static Vector3 left {
      get{  return leftVector3; }
    }

    public static Vector3 up {
      get{  return upVector3; }
    }

    public static Vector3 down {
      get{  return downVector3; }
    }

    public static Vector3 forward {
      get{  return forwardVector3; }
    }

    public static Vector3 back {
      get{  return backVector3; }
    }
}
