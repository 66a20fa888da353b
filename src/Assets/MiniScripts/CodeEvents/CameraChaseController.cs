/*
 * Computes a camera position on each call while moving through three states. chase stores a target
 * and enters Chasing, where getCameraPos smooth-damps toward the target's x and y at a fixed z.
 * resetChase is accepted only while Chasing and starts a timed unscaled-time glide back to the
 * player camera position, after which state returns to None.
 */
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
  public class CameraChaseController {
    public enum ChaseState : byte {
      None, Chasing, Returning
    }

    public ChaseState state { get; private set; } = ChaseState.None;

    Transform target;
    float chaseDuration;
    float zoom;

    float resetDuration;
    float resetStartTime;
    Vector3 resetStartPos;

    /// <summary>
    /// Velocity carried between SmoothDamp calls; zeroed on reset so the next chase starts from
    /// rest.
    /// </summary>
    Vector3 cameraChaseVelocity;

    public void chase(Transform target, float chaseDuration, float zoom) {
      this.chaseDuration = chaseDuration;
      this.target = target;
      this.zoom = zoom;
      
      state = ChaseState.Chasing;
    }

    public void resetChase(float duration, Vector3 resetStartPos) {
      if (state != ChaseState.Chasing) return;

      this.resetStartPos = resetStartPos;
      resetDuration = duration;
      resetStartTime = Time.unscaledTime;

      state = ChaseState.Returning;

      cameraChaseVelocity = Vector3.zero;
    }

    public Vector3 getCameraPos(Vector3 currentCameraPos, Vector3 playerCamPos) {
      // In None, the caller receives Vector3.zero rather than the current position.
      var newCameraPosition = Vector3.zero;

      if (state == ChaseState.Chasing) {
        // zoom replaces the target's z, so target (3, 5, 0) with zoom -40 gives (3, 5, -40).
        Vector3 targetPosition = new Vector3(target.transform.position.x, target.transform.position.y, zoom);
        newCameraPosition = Vector3.SmoothDamp(currentCameraPos, targetPosition, ref cameraChaseVelocity, chaseDuration);
      }
      else if (state == ChaseState.Returning) {
        // Progress uses unscaled time, so the return glide keeps its length when time scale is
        // zero. Example: duration 2, 1 second elapsed gives 0.5. A zero duration returns at once.
        var progress = resetDuration > 0 ? (Time.unscaledTime - resetStartTime) / resetDuration : 1;
        newCameraPosition = Vector3.Lerp(resetStartPos, playerCamPos, progress);

        if (progress >= 1) {
          state = ChaseState.None;
        }
      }

      return newCameraPosition;
    }
  }
}
