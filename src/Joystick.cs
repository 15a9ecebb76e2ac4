using UnityEngine;
using UnityEngine.EventSystems;

/*
 * The on-screen stick. A press or drag turns the pointer's offset from the background's centre into
 * an input inside the unit circle, in units of the background's radius; Horizontal and Vertical give
 * it, filtered by axisOptions, until the pointer is lifted.
 */
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float Horizontal { get { return axisOptions == AxisOptions.Vertical ? 0 : input.x; } }
    public float Vertical { get { return axisOptions == AxisOptions.Horizontal ? 0 : input.y; } }

    public AxisOptions axisOptions = AxisOptions.Both;
    [SerializeField] protected RectTransform background;
    [SerializeField] private RectTransform handle;

    private RectTransform baseRect;
    private Vector2 input = Vector2.zero;

    protected virtual void Start()
    {
        baseRect = GetComponent<RectTransform>();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2;
        Vector2 centre = baseRect.anchoredPosition + background.anchoredPosition;
        input = (eventData.position - centre) / radius;
        HandleInput(input.magnitude, input.normalized, radius, Camera.main);
        handle.anchoredPosition = input * radius;
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1)
        {
            input = normalised;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }

    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {
        return screenPosition - baseRect.anchoredPosition;
    }
}

public enum JoystickType { Fixed, Floating, Dynamic}
public enum AxisOptions { Both, Horizontal, Vertical }
