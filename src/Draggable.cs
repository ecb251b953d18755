/*
 * Lets a block be dragged with the pointer while play is stopped, keeping its ballCollider inside
 * the screen, and marks it invalid when its child CollisionObserver reports overlap. Invalid
 * blocks turn translucent, hide the ball collider's separate sprite, switch off force-field
 * particles and area effector, and make ballCollider a trigger; the valid state restores them. A
 * PlayController listener sets isMovable to the opposite of the play state. HandleTapBegin stores
 * a grab offset that HandleDrag applies until HandleTouchEnd clears isDragged.
 */
using UnityEngine;

[SelectionBase]
public class Draggable : MonoBehaviour {
    public Collider2D ballCollider;
    public bool isForceField;

    Vector3 screenPoint;
    Vector3 offset;
    public bool isMovable;
    public bool isDragged;
    private SpriteRenderer spriteRenderer;
    private SpriteRenderer childSpriteRenderer;
    private float invalidColorAlpha = 0.4f;

    void Start() {
        PlayController.instance.RegisterListener(setMovable);

        CollisionObserver observer = GetComponentInChildren<CollisionObserver>();
        if (observer) {
            observer.RegisterListener(worldColliderListener);
        }

        spriteRenderer = GetComponent<SpriteRenderer>();

        childSpriteRenderer = ballCollider.GetComponent<SpriteRenderer>();
        // When ballCollider sits on this same object its sprite is already handled through
        // spriteRenderer, so the child reference is dropped.
        if (spriteRenderer == childSpriteRenderer) childSpriteRenderer = null;
    }


    void worldColliderListener(bool isColliding, Collider2D coll) {
        // && binds before ||: while stopped every report applies; during play only a report from a
        // layer 10 collider or a not-colliding report changes the block's state.
        if (PlayController.instance.isStopped() || (coll && coll.gameObject.layer == 10 || !isColliding)) {
            setBlockInvalid(isColliding);
        }
    }

    private void setBlockInvalid(bool isInvalid) {
        if (isInvalid) {
            Color col1 = spriteRenderer.color;
            col1.a = invalidColorAlpha;
            spriteRenderer.color = col1;

            if (childSpriteRenderer != null) {
                childSpriteRenderer.enabled = false;
            }

            if (isForceField) {
                ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
                particleSystem.Stop();
                AreaEffector2D ae = GetComponentInChildren<AreaEffector2D>();
                if (ae) ae.enabled = false;
            }

            // As a trigger the ball collider no longer blocks balls while the block is invalid.
            ballCollider.isTrigger = true;
        } else {
            Color col1 = spriteRenderer.color;
            col1.a = 1;
            spriteRenderer.color = col1;

            if (childSpriteRenderer != null) {
                childSpriteRenderer.enabled = true;
            }

            if (isForceField) {
                ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
                particleSystem.Play();
                AreaEffector2D ae = GetComponentInChildren<AreaEffector2D>();
                if (ae) ae.enabled = true;
            }

            ballCollider.isTrigger = false;
        }
    }

    private void setMovable(bool isPlaying) {
        isMovable = !isPlaying;
    }

    public void HandleTapBegin(Vector3 curScreenPoint) {
        if (PauseMenu.isPaused()) return;
        // A tap during play calls toggleState(false) before the drag begins.
        if (!isMovable) PlayController.instance.toggleState(false);
        isDragged = true;

        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // HandleDrag adds this back to the pointer, so the object keeps its distance from the grab
        // point instead of jumping to it.
        offset = gameObject.transform.position - curScreenPoint;
    }

    public void HandleDrag(Vector3 curScreenPoint) {
        if (PauseMenu.isPaused()) return;
        if (LevelCompleteScript.instance.isCompleted) return;
        if (isMovable) {
            Vector3 curPosition = curScreenPoint + offset;
            transform.position = curPosition;

            // Check if moving is out of total screenbounds
            Vector2 min = -Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
            Vector3 newPosition = transform.position;
            // Each overshoot is pushed back by its amount: with the left edge at -8 and
            // bounds.min.x at -8.3, x moves right by 0.3.
            if (ballCollider.bounds.min.x <= -min.x) {
                newPosition.x += -min.x - ballCollider.bounds.min.x;
            }

            if (ballCollider.bounds.min.y <= -min.y) {
                newPosition.y += -min.y - ballCollider.bounds.min.y;
            }

            if (ballCollider.bounds.max.x >= min.x) {
                newPosition.x -= ballCollider.bounds.max.x - min.x;
            }

            if (ballCollider.bounds.max.y >= min.y) {
                newPosition.y -= ballCollider.bounds.max.y - min.y;
            }

            transform.position = newPosition;
        }
    }

    public void HandleTouchEnd() {
        isDragged = false;
    }
}
