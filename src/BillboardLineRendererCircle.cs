/*
 * Draws a circle outline of a set radius with a LineRenderer in the object's local XY plane, and
 * turns the object toward the main camera every frame. Start builds the points once. Update does
 * the facing. Reinitialize throws the renderer away and runs both again, so edits to colour,
 * width, segment count or radius take effect.
 */
using UnityEngine;

public class BillboardLineRendererCircle : MonoBehaviour
{
    public Color color = Color.black;
    public float width = 1;
    public int numSegments = 50;
    public float radius = 0.5f;
    
    private LineRenderer _lineRenderer;

    void Start()
    {
        _lineRenderer = this.gameObject.GetComponent<LineRenderer>();
        // If a LineRenderer is already attached, it is kept as it is and no circle points are
        // written to it.
        if (_lineRenderer != null)
            return;
        _lineRenderer = this.gameObject.AddComponent<LineRenderer>();
        
        _lineRenderer.materials = new Material[]
            {new Material(Shader.Find("Universal Render Pipeline/Unlit")) {color = this.color}};
        _lineRenderer.startWidth = width * 0.01f;
        _lineRenderer.endWidth = width * 0.01f;
        // One extra point is added so the last point lands back on the first and closes the loop.
        // For example, 50 segments need 51 points.
        _lineRenderer.positionCount = numSegments + 1;
        _lineRenderer.useWorldSpace = false;

        var deltaTheta = (float) (2.0 * Mathf.PI) / numSegments;
        float theta = 0;

        for (int i = 0; i < numSegments + 1; i++)
        {
            float x = Mathf.Cos(theta);
            float y = Mathf.Sin(theta);
            Vector3 pos = new Vector3(x, y, 0);
            _lineRenderer.SetPosition(i, pos * radius);
            theta += deltaTheta;
        }
    }

    [ContextMenu("Reinitialize")]
    void Reinitialize()
    {
        if (_lineRenderer != null)
        {
            // The renderer is removed at once, not at the end of the frame, so the GetComponent
            // check in Start finds nothing and builds a new one.
            DestroyImmediate(_lineRenderer);
        }
        Start();
        Update();
    }
    void Update()
    {
        transform.LookAt(Camera.main.transform);
        // LookAt points local +Z at the camera, and the 180° turn makes +Z point away from it.
        transform.Rotate(0, 180, 0);
    }
}
