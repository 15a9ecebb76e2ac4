using UnityEngine;


public enum JoystickType { Fixed, Floating, Dynamic}
public enum AxisOptions { Both, Horizontal, Vertical }
