/*
 * Applies the serialized sorting layer and order to this object's renderer at start, in the editor
 * too, so edit mode shows the same draw order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererSortingLayer : MonoBehaviour {
  [SerializeField] private string sortingLayerName;
  [SerializeField] private int sortingOrder;

  // Use this for initialization
  void Start () {
    Renderer renderer = GetComponent<Renderer>();
    renderer.sortingLayerName = sortingLayerName;
    renderer.sortingOrder = sortingOrder;
  }
}
