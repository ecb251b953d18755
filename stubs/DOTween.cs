// Stand-in for DOTween Pro (a tween library bought from the asset store): DOTweenPath keeps a plain
// playing state (no path is drawn in the editor here); DOTweenAnimation punches the scale when played.
using UnityEngine;

namespace DG.Tweening {
    public class DOTweenPath : MonoBehaviour {
        public Vector3 forwardDirection = Vector3.forward;
        public bool isPlaying;

        public void DOPlay() => isPlaying = true;
        public void DOPause() => isPlaying = false;
    }

    public class DOTweenAnimation : MonoBehaviour {
        const float duration = 0.5f;
        public bool isPlaying;
        float elapsed;
        Vector3 scale;

        public void DORewindAndPlayNext() {
            if (!isPlaying) scale = transform.localScale;
            isPlaying = true;
            elapsed = 0;
        }

        void Update() {
            if (!isPlaying) return;
            elapsed += Time.deltaTime;
            isPlaying = elapsed < duration;
            transform.localScale = scale * (1 + (isPlaying ? 0.2f * Mathf.Sin(Mathf.PI * elapsed / duration) : 0));
        }
    }
}
