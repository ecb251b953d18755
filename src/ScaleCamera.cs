using UnityEngine;

[ExecuteInEditMode]
public class ScaleCamera : MonoBehaviour {
  // Use this for initialization
  void Start() {
    
  }
}
