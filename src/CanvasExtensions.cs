/*
 * Extension that turns a world position into a point on a canvas, measured from the canvas centre
 * in canvas size units, using Camera.main when no camera is given.
 */
using UnityEngine;

public static class CanvasExtensions {

    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null) {
        if (camera == null) {
            camera = Camera.main;
        }

        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        // Viewport values run 0..1; scaling by canvas size and subtracting half centres them, so
        // viewport (0.75, 0.5) on an 800x600 canvas gives (200, 0).
        Vector2 screen_position =  new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),
                                               (viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
        return screen_position;
    }
}
