// Stand-in for DOTween Pro (a tween library bought from the asset store): DOTweenPath moves its object
// along its waypoints, looping, while playing; DOTweenAnimation punches the scale when played.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public class DOTweenPath : MonoBehaviour {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1;
        public Vector3 forwardDirection = Vector3.forward;
        public bool isPlaying;
        float elapsed;

        public void DOPlay() => isPlaying = true;
        public void DOPause() => isPlaying = false;

        void Update() {
            if (!isPlaying || wps.Count == 0) return;
            elapsed = (elapsed + Time.deltaTime) % duration;
            float along = elapsed / duration * wps.Count;
            int i = (int)along;
            Vector3 from = wps[i], to = wps[(i + 1) % wps.Count];
            transform.position = from + (to - from) * (along - i);
        }
    }

    public class DOTweenAnimation : MonoBehaviour {
        public float duration = 0.5f;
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
