// Plain stand-in for the ProCamera2D camera plugin, written for this project: the camera follows a target inside numeric bounds.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public Transform Target;

        /// <summary>
        /// Snaps to the single Target every frame with no smoothing, unlike the ProCamera2D plugin,
        /// which eases toward its targets.
        /// </summary>
        void LateUpdate()
        {
            MoveToTarget();
        }

        public void Reset(bool centerOnTargets = true, bool resetExtensions = true, bool resetSizeToOriginal = false)
        {
            MoveToTarget();
        }

        private void MoveToTarget()
        {
            if (Target == null)
            {
                return;
            }
            Vector3 target = Target.position;
            float x = target.x;
            float y = target.y;
            var bounds = GetComponent<ProCamera2DNumericBoundaries>();
            var cam = GetComponent<Camera>();
            if (bounds != null && cam != null)
            {
                float halfHeight = cam.orthographicSize;
                float halfWidth = halfHeight * cam.aspect;
                x = Clamp(x, bounds.LeftBoundary + halfWidth, bounds.RightBoundary - halfWidth);
                y = Clamp(y, bounds.BottomBoundary + halfHeight, bounds.TopBoundary - halfHeight);
            }
            transform.position = new Vector3(x, y, transform.position.z);
        }

        // When the bounds are narrower than the view, the view is centred between them.
        private static float Clamp(float value, float min, float max)
        {
            if (min > max)
            {
                return (min + max) / 2f;
            }
            return value < min ? min : value > max ? max : value;
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary;
        public float RightBoundary;
        public float TopBoundary;
        public float BottomBoundary;
    }

    public class ProCamera2DForwardFocus : MonoBehaviour
    {
        public ProCamera2D ProCamera2D
        {
            get { return GetComponent<ProCamera2D>(); }
        }
    }

    /// <summary>
    /// Does nothing here; the plugin's extension zooms with the target's speed.
    /// </summary>
    public class ProCamera2DSpeedBasedZoom : MonoBehaviour
    {
    }
}
