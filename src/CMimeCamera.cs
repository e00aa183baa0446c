/*
 * Makes this camera mirror another CCamera. SetCameraToTrack copies the projection settings,
 * subscribes to the tracked camera's move, zoom, rotate and shake events, and applies its current
 * position, rotation and zoom so both start in sync. After that, each handler copies one change
 * onto this camera. Changing targets or destroying this camera unsubscribes from the old target,
 * so a stale mime is not left in its event lists.
 */
using UnityEngine;

/// <summary>
/// Camera used to capture things like reflections and shadow details. This camera should be set
/// to track existing camera - copying its position, rotation and other parameters.
/// </summary>
public class CMimeCamera : CCamera {
    private CCamera _trackedCamera;

    public CCamera TrackedCamera {
        get { return _trackedCamera; }
    }

    public void SetCameraToTrack(CCamera cameraToTrack) {
        // Detach from the previous target first; passing null just detaches and leaves this camera
        // where it is.
        if (_trackedCamera != null) {
            _trackedCamera.onCameraMove -= this.HandleCameraMove;
            _trackedCamera.onCameraZoom -= this.HandleCameraZoom;
            _trackedCamera.onCameraRotate -= this.HandleCameraRotate;
            _trackedCamera.onCameraShake -= this.HandleCameraShake;
        }
        _trackedCamera = cameraToTrack;
        if (_trackedCamera != null) {
            // Projection mode and field of view are copied only here; later changes to them on the
            // tracked camera are not followed.
            UnityCamera.orthographic = _trackedCamera.UnityCamera.orthographic;
            UnityCamera.orthographicSize = _trackedCamera.UnityCamera.orthographicSize;
            UnityCamera.fieldOfView = _trackedCamera.UnityCamera.fieldOfView;

            _trackedCamera.onCameraMove += this.HandleCameraMove;
            _trackedCamera.onCameraZoom += this.HandleCameraZoom;
            _trackedCamera.onCameraRotate += this.HandleCameraRotate;
            _trackedCamera.onCameraShake += this.HandleCameraShake;

            // The handlers react only to later events, so the current state is pushed once by
            // hand.
            this.HandleCameraMove(_trackedCamera.Position);
            this.HandleCameraRotate(_trackedCamera.Rotation);
            this.HandleCameraZoom(_trackedCamera.Zoom);
        }
    }

    private void HandleCameraMove(Vector3 position) {
        this.Position = position;
    }
    private void HandleCameraRotate(Quaternion rotation) {
        this.Rotation = rotation;

    }
    private void HandleCameraZoom(float cameraSize) {
        this.Zoom = cameraSize;
    }


    /// <summary>
    /// Shake goes to the Unity camera's local position, an offset under its parent, not to
    /// Position.
    /// </summary>
    private void HandleCameraShake(Vector3 shakeValue) {
        this.UnityCamera.transform.localPosition = shakeValue;
    }

    void OnDestroy() {
        if (_trackedCamera != null) {
            _trackedCamera.onCameraMove -= this.HandleCameraMove;
            _trackedCamera.onCameraZoom -= this.HandleCameraZoom;
            _trackedCamera.onCameraRotate -= this.HandleCameraRotate;
            _trackedCamera.onCameraShake -= this.HandleCameraShake;
        }
    }
}
