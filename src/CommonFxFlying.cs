/*
 * Moves a UI effect object along a quadratic Bezier curve from its current local position to
 * destination, and is the base of the flying credits, item, ammo and text effects. Init marks the
 * object in use and places it at the start point. A subclass then sets destination if needed and
 * runs one of the ProcessFlying coroutines, which pick or take a middle control point and step
 * along the curve.
 */
using System.Collections;
using UnityEngine;

namespace DeadShell
{
    public class CommonFxFlying : MonoBehaviour
    {
        public bool IsUsing { get; protected set; }
        public Vector2 destination;

        public void Init(Vector3 startPosition)
        {
            IsUsing = true;
            transform.localScale = new Vector3(1f, 1f, 1f);
            transform.localPosition = new Vector3(startPosition.x, startPosition.y, 0f);
        }

        public IEnumerator ProcessFlying(float flyingTime, float step)
        {
            var start = transform.localPosition;
            var end = new Vector3(destination.x, destination.y, 0);
            // The control point is drawn separately on each axis between start and end, so the
            // curve bulges a random amount inside their bounding box.
            var middle = new Vector3(UnityEngine.Random.Range(start.x, end.x), UnityEngine.Random.Range(start.y, end.y), 0f);
            yield return StartCoroutine(ProcessFlyingLoop(flyingTime, start, middle, end, step));
        }

        public IEnumerator ProcessFlying(float flyingTime, Vector3 middle, float step)
        {
            var start = transform.localPosition;
            var end = new Vector3(destination.x, destination.y, 0);
            yield return StartCoroutine(ProcessFlyingLoop(flyingTime, start, middle, end, step));
        }

        public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            t = Mathf.Clamp01(t);
            float oneMinusT = 1f - t;
            return
                oneMinusT * oneMinusT * p0 +
                2f * oneMinusT * t * p1 +
                t * t * p2;
        }

        private IEnumerator ProcessFlyingLoop(float flyingTime, Vector3 start, Vector3 middle, Vector3 end, float step)
        {
            float t = 0;
            while (t <= 1f)
            {
                transform.localPosition = GetPoint(start, middle, end, t);
                t += step;
                // Each step waits flyingTime * step seconds of wall-clock time. For example, 0.1 s
                // with step 0.06 gives 17 positions about 6 ms apart. The end point is then set
                // exactly, since t rarely lands on 1.
                float waitTime = flyingTime * step;
                var startTime = System.DateTime.Now;
                while ((System.DateTime.Now - startTime).TotalSeconds <= waitTime)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            transform.localPosition = end;
        }
    }
}
