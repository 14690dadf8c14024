// Replacement for HOTween (Holoville.HOTween), the tween library: moves a Vector3 property of a target
// (localScale, position) to a given value over a duration with the EaseInBack curve, after a delay, then calls
// OnComplete with its arguments. Tweens advance in the frame loop.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseInBack
    }

    public class TweenEvent
    {
        public object[] parms;
    }

    public class TweenParms
    {
        internal string m_property;
        internal Vector3 m_endValue;
        internal float m_delay;
        internal TweenDelegate.TweenCallbackWParms m_onComplete;
        internal object[] m_onCompleteParms;

        public TweenParms Prop(string propertyName, Vector3 endValue)
        {
            m_property = propertyName;
            m_endValue = endValue;
            return this;
        }

        // EaseInBack is the only curve there is
        public TweenParms Ease(EaseType easeType)
        {
            return this;
        }

        public TweenParms Delay(float delay)
        {
            m_delay = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            m_onComplete = function;
            m_onCompleteParms = funcParms;
            return this;
        }
    }

    public static class HOTween
    {
        static TweenRunner s_runner;

        public static void To(object target, float duration, TweenParms parms)
        {
            if (!s_runner)
                s_runner = new GameObject("HOTween").AddComponent<TweenRunner>();
            s_runner.m_tweens.Add(new Tween
            {
                m_target = target,
                m_property = target.GetType().GetProperty(parms.m_property),
                m_parms = parms,
                m_start = Time.time + parms.m_delay,
                m_duration = duration
            });
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallbackWParms(TweenEvent data);
    }
}

namespace Holoville.HOTween.Plugins
{
    class Tween
    {
        internal object m_target;
        internal PropertyInfo m_property;
        internal TweenParms m_parms;
        internal float m_start;
        internal float m_duration;
        internal Vector3? m_startValue;

        // answers true when done
        internal bool advance()
        {
            if (!Player.isDue(m_start))
                return false;
            m_startValue = m_startValue ?? (Vector3)m_property.GetValue(m_target);
            bool done = Player.isDue(m_start + m_duration);
            float t = done ? 1 : (Time.time - m_start) / m_duration;
            float eased = t * t * (2.70158f * t - 1.70158f);
            m_property.SetValue(m_target, Vector3.LerpUnclamped(m_startValue.Value, m_parms.m_endValue, eased));
            if (done && m_parms.m_onComplete != null)
                m_parms.m_onComplete(new TweenEvent { parms = m_parms.m_onCompleteParms });
            return done;
        }
    }

    // the MonoBehaviour that the tween library makes on first use to advance its tweens each frame
    class TweenRunner : MonoBehaviour
    {
        internal List<Tween> m_tweens = new List<Tween>();

        void Update()
        {
            foreach (var tween in m_tweens.ToArray())
                if (tween.advance())
                    m_tweens.Remove(tween);
        }
    }
}
