// Stand-in for DOTween (DG.Tweening), the tween library: a tween is recorded, not animated, and a
// delayed call calls back after its delay on the engine's clock.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Yoyo }

    public class Tween
    {
        public float endValue, duration;
        public int loops;
        public LoopType loopType;

        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOToAlpha(this tk2dTextMesh target, float endValue, float duration)
        {
            return new Tween { endValue = endValue, duration = duration };
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale)
        {
            UnityHost.At(Time.time + delay, () => callback());
            return new Tween { duration = delay };
        }
    }
}
