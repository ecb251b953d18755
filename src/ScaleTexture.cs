/*
 * Keeps the main texture's tiling proportional to the object's world scale, recomputed every
 * frame. Example: lossyScale (3, 1.5) with ScaleToTiles 0.667 gives tiling about (2.0, 1.0);
 * invertXY swaps the axes.
 */
using UnityEngine;

public class ScaleTexture : MonoBehaviour {
  public float ScaleToTiles = 0.667f;
  public bool invertXY;

  // Use this for initialization
  void Start () {
    scale();
  }

  void Update() {
    scale();
  }

  void scale() {
    Renderer rend = GetComponent<Renderer> ();
    float x = invertXY ? gameObject.transform.lossyScale.y : gameObject.transform.lossyScale.x;
    float y = invertXY ? gameObject.transform.lossyScale.x :gameObject.transform.lossyScale.y;
    rend.material.SetTextureScale ("_MainTex",
                                 new Vector2(x * ScaleToTiles,
                                    y * ScaleToTiles));
  }
}
