// Stand-in for the engine's RectTransformUtility: screen points onto a rect's plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Where the ray through the screen point (from the camera, or straight on without one) meets the rect's plane, in its local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            var normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(facing, 0f))
            {
                return false;
            }
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            localPoint = rect.InverseTransformPoint(ray.origin + ray.direction * distance);
            return true;
        }
    }
}
