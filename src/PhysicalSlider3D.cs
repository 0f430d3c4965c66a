using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mouse-dragged knob on its parent's local Z rail, mapped to an integer value from minValue to
/// maxValue. Requires a collider, a parent and a main camera.
/// </summary>
public class PhysicalSlider3D : MonoBehaviour
{
    [Header("Rail Limits (Local Z Axis)")]
    public float localMinZ = 0.05f;
    public float localMaxZ = 0.01f;

    [Header("Values")]
    public int minValue = 1;
    public int maxValue = 24;
    /// <summary>
    /// Starts outside the 1..24 range so the first drag always fires onValueChanged.
    /// </summary>
    public int currentValue = 0;

    public UnityEvent<int> onValueChanged;

    private Vector3 startLocalPos;
    private Plane dragPlane;
    private Vector3 grabOffset; // Stores the distance between where you clicked and the slider's center

    void Start()
    {
        startLocalPos = transform.localPosition;
    }

    void OnMouseDown()
    {
        // Create a math plane for dragging, perpendicular to the panel's up direction
        dragPlane = new Plane(transform.parent.up, transform.position);

        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (dragPlane.Raycast(mouseRay, out float enter))
        {
            Vector3 hitPoint = mouseRay.GetPoint(enter);
            // Calculate and save the offset instantly when clicked
            grabOffset = transform.position - hitPoint;
        }
    }

    void OnMouseDrag()
    {
        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (dragPlane.Raycast(mouseRay, out float enter))
        {
            // Add the initial grab offset to the absolute hit point
            Vector3 hitPoint = mouseRay.GetPoint(enter) + grabOffset;

            // Transform world hit point to parent's local space to restrict axes
            Vector3 localHit = transform.parent.InverseTransformPoint(hitPoint);

            // Lock X and Y to prevent the slider from detaching from the rail
            localHit.x = startLocalPos.x;
            localHit.y = startLocalPos.y;

            // Clamp Z axis to keep movement on the rail
            localHit.z = Mathf.Clamp(localHit.z, Mathf.Min(localMinZ, localMaxZ), Mathf.Max(localMinZ, localMaxZ));

            transform.localPosition = localHit;

            CalculateValue();
        }
    }

    void CalculateValue()
    {
        // Example with the defaults: at z 0.03, percent is 0.5, so Lerp(1, 24, 0.5) gives 12.5,
        // which rounds to 12.
        float percent = Mathf.InverseLerp(localMinZ, localMaxZ, transform.localPosition.z);
        int newValue = Mathf.RoundToInt(Mathf.Lerp(minValue, maxValue, percent));

        if (newValue != currentValue)
        {
            currentValue = newValue;
            // Invoked only when the rounded value changes, not on every drag frame.
            onValueChanged.Invoke(currentValue);
        }
    }
}
