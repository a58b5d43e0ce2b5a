// Stand-in for Unity's Canvas, CanvasGroup and RectTransformUtility (no engine here).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    // Screen space is world space here: a screen point is the world point of the same x and y.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
            localPoint = rect != null ? (Vector2)rect.InverseTransformPoint(world) : (Vector2)world;
            return true;
        }
    }
}
