// Stand-in for the Unity engine's Input (keys, mouse buttons, mouse position, touches), KeyCode,
// Touch and Camera. The start feeds Input from typed commands; presses and releases last one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, A, D, W, S, Space, Escape, LeftControl, LeftArrow, RightArrow, UpArrow, DownArrow }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        public static bool GetMouseButtonUp(int button) => buttonUp[button];
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); }
        public static void PressMouse(int button) { buttonHeld[button] = true; buttonDown[button] = true; }
        public static void ReleaseMouse(int button) { buttonHeld[button] = false; buttonUp[button] = true; }

        public static void SetTouch(Vector2 position)
        {
            touches.Clear();
            touches.Add(new Touch { position = position });
        }

        public static void Lift() { touches.Clear(); }

        public static void Clear()
        {
            held.Clear(); down.Clear(); touches.Clear();
            for (int i = 0; i < 3; i++) buttonHeld[i] = buttonDown[i] = buttonUp[i] = false;
        }

        internal static void EndFrame()
        {
            down.Clear();
            for (int i = 0; i < 3; i++) buttonDown[i] = buttonUp[i] = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // An orthographic camera centred on its position, the screen's height showing twice its size.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }
}
