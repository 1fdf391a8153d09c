/*
 * Polls mouse button 0 every frame and turns a press into drag events in world space while
 * IsEnabled is true. A press that begins on this RectTransform reports each frame's position, and
 * its change since the last frame, through OnDrag. OnDragEnded follows on release. A press that
 * begins elsewhere is only waited out. IsSwiping stays true for the whole press either way. Each
 * enable starts a new polling coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeadShell
{
    public class DragGoldbox : MonoBehaviour
    {
        private const float distanceToRecoginzeFlick = 5f;
        public bool IsEnabled { get; set; }
        public bool IsSwiping { get; set; }
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event Action<Vector3, Vector3> OnDrag = delegate (Vector3 a, Vector3 b)
        {
        };

        public event Action OnDragEnded = delegate
        {
        };


        private Camera mainCamera;

        private RectTransform rectTransform;


        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            StartCoroutine(ProcessCheckTouch());
        }

        private IEnumerator ProcessCheckTouch()
        {
            var fingerLastPos = Vector3.zero;
            mainCamera = Camera.main;
            while (true)
            {
                if (Input.GetMouseButton(0) && IsEnabled)
                {
                    IsSwiping = true;

                    fingerLastPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);

                    // Only the point where the press is first seen is tested, so later moves
                    // outside the rect still drag.
                    if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition,
                            mainCamera))
                    {
                        while (Input.GetMouseButton(0) && IsEnabled)
                        {
                            yield return null;
                        }

                        IsSwiping = false;
                        continue;
                    }

                    while (Input.GetMouseButton(0) && IsEnabled)
                    {
                        yield return null;

                        var touchPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                        OnDrag(touchPosition, touchPosition - fingerLastPos);
                        fingerLastPos = touchPosition;
                    }

                    // A drag cut short by IsEnabled turning false ends without OnDragEnded.
                    if (IsEnabled)
                    {
                        OnDragEnded();
                    }

                    IsSwiping = false;
                }
                yield return null;
            }
        }
    }
}
