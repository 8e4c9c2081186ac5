// Stand-in for DOTween (DG.Tweening), which can't be had here: only the members that src/ calls. A tween sets its
// end value at once; a punch or a shake leaves the value as it was.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutBounce,
    }

    public class Tweener
    {
        public Tweener SetLoops(int loops)
        {
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public void Pause() { }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            target.localScale = endValue;
            return new Tweener();
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return new Tweener();
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return new Tweener();
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, endValue);
            return new Tweener();
        }
    }
}
