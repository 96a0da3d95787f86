// Stand-in for DOTween: DOVirtual.Float, a linear tween run by the host's frames in scaled game
// time, calling back each frame with the value and ending exactly at its target.
using System;

namespace DG.Tweening
{
    public class Tween
    {
        readonly float from, to, duration;
        readonly Action<float> onUpdate;
        float elapsed;

        internal Tween(float from, float to, float duration, Action<float> onUpdate)
        {
            this.from = from; this.to = to; this.duration = duration; this.onUpdate = onUpdate;
        }

        // Returns true once the tween has reached its end.
        internal bool Step(float dt)
        {
            elapsed += dt;
            bool done = elapsed >= duration;
            onUpdate?.Invoke(done ? to : from + (to - from) * (elapsed / duration));
            return done;
        }
    }

    public static class DOVirtual
    {
        public static Tween Float(float from, float to, float duration, Action<float> onVirtualUpdate)
        {
            var t = new Tween(from, to, duration, onVirtualUpdate);
            UnityEngine.Host.tweens.Add(t);
            return t;
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    // The game only imports this namespace.
    internal static class EasingNamespace { }
}
