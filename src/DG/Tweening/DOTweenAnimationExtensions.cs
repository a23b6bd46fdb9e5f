/*
 * Extension that returns true when the component is a T, including subclasses; null gives false.
 */
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this UnityEngine.Component t)
        {
            return t is T;
        }
    }
}
