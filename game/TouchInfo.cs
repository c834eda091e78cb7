/*
 * Per-finger swipe record kept by SwipeDetector from a touch's begin until its end.
 */
using UnityEngine;

public class TouchInfo {
    public Vector2 startPosition;
    public Vector2 touchPosition;
    /// <summary>
    /// True blocks further swipe reports for this finger; it is set true on creation and after a
    /// swipe, and false at Began.
    /// </summary>
    public bool swipeComplete;
    public float timeSwipeStarted;
    public SwipeDirection swipeDirection;
}
