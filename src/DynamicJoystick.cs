/*
 * Keeps the joystick pad hidden until the screen is pressed, shows it under the press point, and
 * drags the pad along when the handle is pulled past the threshold, so the stick follows the
 * finger.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick
{
    [SerializeField] private float moveThreshold = 1;

    public float MoveThreshold { get { return moveThreshold; } set { moveThreshold = Mathf.Abs(value); } }

    protected override void Start()
    {
        // Assigning through the property stores the absolute value, so an inspector threshold of
        // -2 is kept as 2.
        MoveThreshold = moveThreshold;
        base.Start();
        background.gameObject.SetActive(false);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
        background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised,Vector2 radius, Camera cam)
    {
        // Example: threshold 1, magnitude 1.5 and radius (50,50) move the pad 0.5 × 50 = 25 units
        // along the pull direction.
        if (magnitude > moveThreshold)
        {
            Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
            background.anchoredPosition += difference;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
