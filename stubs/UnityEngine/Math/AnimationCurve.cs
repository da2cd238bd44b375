// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (Hermite curve through keys, clamped outside them).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] keyframes;

        public AnimationCurve()
        {
            keyframes = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])keyframes.Clone();
            set
            {
                keyframes = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => keyframes.Length;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public float Evaluate(float time)
        {
            int n = keyframes.Length;
            if (n == 0)
            {
                return 0f;
            }
            // There is no preWrapMode or postWrapMode. Times outside the keys always hold the end
            // key's value, which matches Unity's default clamp but not its Loop or PingPong modes.
            if (time <= keyframes[0].time)
            {
                return keyframes[0].value;
            }
            if (time >= keyframes[n - 1].time)
            {
                return keyframes[n - 1].value;
            }
            int i = 1;
            while (keyframes[i].time < time)
            {
                i++;
            }
            Keyframe k0 = keyframes[i - 1], k1 = keyframes[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
