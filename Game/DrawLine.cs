/*
 * Draws a line and an arrow cursor while ShowCard is set. Pressing records a start point and
 * holding stretches the line to the cursor. Releasing hides both and clears ShowCard, so each
 * setting allows one drag. Mouse positions come from casting the camera ray onto the z = 0 plane.
 */
using System.Collections.Generic;
using UnityEngine;
public class DrawLine : MonoBehaviour
{
    public static DrawLine Instance;
    public LineRenderer _lineRenderer;
    public GameObject Arrow; //繪製時的遊標

    public bool ShowCard;
    public Transform _initialPosition; 
    public Sprite[] _lineSprite;
    private Vector3 _currentPosition; //繪製時的操作起點

    void Awake() {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }
    void Start()
    {
        _lineRenderer.startWidth = 0.4f;
        _lineRenderer.endWidth = 0.35f;
        _lineRenderer.enabled = false;
        Arrow.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (ShowCard) {
            // Button down is checked first because GetMouseButton is also true on the frame of the
            // press.
            if (Input.GetMouseButtonDown(0))
            {
                _initialPosition.position = GetCurrentMousePosition().GetValueOrDefault();
                _lineRenderer.SetPosition(0, _initialPosition.position);
                _lineRenderer.positionCount = 1;
                _lineRenderer.enabled = true;
                Arrow.SetActive(true);
            }
            else if (Input.GetMouseButton(0))
            {
                _currentPosition = GetCurrentMousePosition().GetValueOrDefault();
                _lineRenderer.positionCount = 2;
                _lineRenderer.SetPosition(0, _initialPosition.position);
                _lineRenderer.SetPosition(1, _currentPosition);
                _lineRenderer.enabled = true;
                Arrow.SetActive(true);
                Arrow.transform.position = GetCurrentMousePosition().GetValueOrDefault();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _lineRenderer.enabled = false;
                Arrow.SetActive(false);
                ShowCard = false;
            }
        }
    }

    /// <summary>
    /// Returns null when the ray is parallel to the plane or meets it behind the camera. Callers
    /// use GetValueOrDefault, so on such frames the points go to the world origin.
    /// </summary>
    private Vector3? GetCurrentMousePosition()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane plane = new Plane(Vector3.forward, Vector3.zero);
        float dist;
        if (plane.Raycast(ray, out dist))
        {
            return ray.GetPoint(dist);
        }
        return null;
    }
}
