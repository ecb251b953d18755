using UnityEngine;

/// <summary>
/// A CollisionObserver listener: whether anything still touches the observer, and the collider that
/// changed it.
/// </summary>
public delegate void CollisionDelegate(bool isColliding, Collider2D coll);
