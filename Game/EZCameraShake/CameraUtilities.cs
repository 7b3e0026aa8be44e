/*
 * Static Vector3 helpers for smoothing Euler angles per axis and multiplying vectors component by
 * component.
 */
namespace EZCameraShake
{
	using UnityEngine;
	
	public class CameraUtilities
	{
        public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            Vector3 result = new Vector3();
            // SmoothDampAngle takes the shorter way round, so 350 toward 10 passes through 0; keep
            // one velocity vector across calls.
            result.x = Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime);
            result.y = Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime);
            result.z = Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime);
 
            return result;
        }
 
        // multipliziert einen Vektor mit einem anderen Vektor (Elementweise)
        public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
        {
            v.x *= w.x;
            v.y *= w.y;
            v.z *= w.z;
            return v;
        }
	}
}
