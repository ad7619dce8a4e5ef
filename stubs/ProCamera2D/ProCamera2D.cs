// Stand-in for the ProCamera2D camera plug-in (Com.LuisPedroFonseca.ProCamera2D): target following and camera shake.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    // Moves its camera's x and y to the mean of its targets plus the offsets; stays when it has none.
    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance;

        public float OffsetX;
        public float OffsetY;
        public List<Transform> CameraTargets = new List<Transform>();

        void Awake()
        {
            Instance = this;
        }

        public void AddCameraTarget(Transform targetTransform)
        {
            if (!CameraTargets.Contains(targetTransform))
            {
                CameraTargets.Add(targetTransform);
            }
        }

        public void RemoveCameraTarget(Transform targetTransform)
        {
            CameraTargets.Remove(targetTransform);
        }

        void LateUpdate()
        {
            Vector3 sum = Vector3.zero;
            int count = 0;
            foreach (Transform t in CameraTargets)
            {
                if (t != null)
                {
                    sum += t.position;
                    count++;
                }
            }
            if (count > 0)
            {
                transform.position = new Vector3(sum.x / count + OffsetX, sum.y / count + OffsetY, transform.position.z);
            }
        }
    }

    // Offsets its camera randomly within strength, vibrato times a second, for the duration, then puts it back.
    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance;

        float timeLeft;
        float interval;
        float untilNext;
        Vector2 strength;
        Vector3 applied;
        Vector3 lastSet;

        void Awake()
        {
            Instance = this;
        }

        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default(Vector3), float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            Debug.Log("Shake " + duration + " s, strength " + strength.x + " x " + strength.y);
            timeLeft = duration;
            this.strength = strength;
            interval = 1f / Mathf.Max(1, vibrato);
            untilNext = 0f;
        }

        void LateUpdate()
        {
            if (timeLeft <= 0f && applied == Vector3.zero)
            {
                return;
            }
            // The unshaken position: this frame's if something else moved the camera since, else ours less the offset.
            Vector3 pos = transform.position;
            bool untouched = pos.x == lastSet.x && pos.y == lastSet.y && pos.z == lastSet.z;
            Vector3 rest = untouched ? pos - applied : pos;
            timeLeft -= Time.deltaTime;
            untilNext -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                applied = Vector3.zero;
            }
            else if (untilNext <= 0f)
            {
                applied = new Vector3(Random.Range(-strength.x, strength.x), Random.Range(-strength.y, strength.y), 0f);
                untilNext = interval;
            }
            transform.position = rest + applied;
            lastSet = transform.position;
        }
    }
}
