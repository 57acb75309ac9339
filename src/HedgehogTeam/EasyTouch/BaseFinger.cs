/*
 * Holds touch-input data: ECamera pairs a Camera with a GUI-camera flag, and Finger adds tap,
 * phase, gesture and swipe tracking to BaseFinger.
 */
using UnityEngine;

namespace HedgehogTeam.EasyTouch {
	[System.Serializable]
	public class ECamera {
		public Camera camera;
		public bool guiCamera;
		
		public ECamera(Camera cam, bool gui){
			camera = cam;
			guiCamera = gui;
		}
	}
	public class Finger: BaseFinger {
		public float startTimeAction;
		public Vector2 oldPosition;
		public int tapCount;
		
		public TouchPhase phase;
		
		public EasyTouch.GestureType gesture;
		
		public EasyTouch.SwipeDirection		oldSwipeType; 
	}
}
