/*
 * Tracks which colliders on the configured layers currently touch or overlap this object, keyed by
 * collider instance ID in one set, and after each change tells every registered listener whether
 * anything is still touching, along with the collider that changed. Solid collisions and triggers
 * share that set, so a collider counted by both is held once. A PlayController listener empties
 * the set when play stops.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollisionObserver : MonoBehaviour {
    [SerializeField]
    private LayerMask layerMask;

    private List<CollisionDelegate> listeners;
    private HashSet<int> collisions;

    // Use this for initialization
    void Start() {
        listeners = new List<CollisionDelegate>();
        collisions = new HashSet<int>();

        PlayController.instance.RegisterListener(delegate (bool isPlaying) {
            if(!isPlaying) collisions.Clear();
        });
    }

    /// <summary>
    /// Start creates the list, so registration must come after this component's Start has run.
    /// </summary>
    public void RegisterListener(CollisionDelegate listener) {
        if(listeners == null) Debug.Log("no listener!");
        listeners.Add(listener);
    }

    protected void OnCollisionEnter2D(Collision2D coll) {
        if (!matchesLayerMask(coll.gameObject.layer)) {
            return;
        }

        collisions.Add(coll.collider.GetInstanceID());
        reportCollideStatus(coll.collider);
    }

    private bool matchesLayerMask(int layer) {
        // An empty mask (value 0) accepts every layer. Otherwise OR-ing in the layer's bit leaves
        // the mask unchanged only if that bit was already set: mask 8 accepts layer 3 (8|8=8) and
        // rejects layer 2 (8|4=12).
        if(layerMask.value > 0) {
            if (layerMask == (layerMask | (1 << layer))) {
                return true;
            }
            return false;
        } else {
            return true;
        }
    }

    protected void OnCollisionExit2D(Collision2D coll) {
        if (!matchesLayerMask(coll.gameObject.layer)) {
            return;
        }

        collisions.Remove(coll.collider.GetInstanceID());
        reportCollideStatus(coll.collider);
    }

    protected void OnTriggerEnter2D(Collider2D coll) {
        if (!matchesLayerMask(coll.gameObject.layer)) {
            return;
        }

        collisions.Add(coll.GetInstanceID());
        reportCollideStatus(coll);
    }

    // There is a strange issue with ball on wierd angled dest. ground where Enter does not get triggered using BoxCollider but OnTriggerStay does
    protected void OnTriggerStay2D(Collider2D coll) {
        if (!matchesLayerMask(coll.gameObject.layer)) {
            return;
        }

        // Adds and reports only on first sight, so a stay following an enter reports nothing more.
        if (!collisions.Contains(coll.GetInstanceID())) {
            collisions.Add(coll.GetInstanceID());
            reportCollideStatus(coll);
        }
    }

    protected void OnTriggerExit2D(Collider2D coll) {
        if (!matchesLayerMask(coll.gameObject.layer)) {
            return;
        }

        collisions.Remove(coll.GetInstanceID());
        reportCollideStatus(coll);
    }

    private void reportCollideStatus(Collider2D coll) {
        foreach (CollisionDelegate listener in listeners) {
            // True while at least one matched collider remains in the set, so an exit reports
            // false only when the last one leaves.
            bool state = collisions.Count > 0;
            listener(state, coll);
        }
    }
}
