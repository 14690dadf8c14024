// Stand-in for FingerGestures' SwipeGesture: the swipe that the gesture plug-in sends with SendMessage("OnSwipe", gesture).
using UnityEngine;

public class SwipeGesture
{
    public Vector2 Move;
}
