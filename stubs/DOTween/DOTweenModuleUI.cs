// Stand-in for DOTween's DG.Tweening.DOTweenModuleUI: the Image and RectTransform tweens the scripts start.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        // Alpha only; the colour's other channels are left as they are at each step.
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.anchoredPosition.y, v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 a = target.sizeDelta;
                return e => target.sizeDelta = new Vector2(a.x + (endValue.x - a.x) * e, a.y + (endValue.y - a.y) * e);
            });
        }
    }
}
