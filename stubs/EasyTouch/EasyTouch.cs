// Stand-in for Hedgehog Team's EasyTouch (no touch screen here): the gesture callbacks src subscribes to; nothing calls them.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 swipeVector;
        public float deltaPinch;
    }

    public static class EasyTouch
    {
        public static Action<Gesture> On_PinchIn;
        public static Action<Gesture> On_PinchOut;
        public static Action<Gesture> On_Swipe2Fingers;
    }
}
