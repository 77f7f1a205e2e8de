/*
 * Maps each IntervalFunction value to a curve that turns time elapsed within an interval into a
 * progress factor, and lets callers evaluate a curve straight from the enum. Every curve works on
 * the ratio elapsed/interval. An interval whose magnitude is below Mathf.Epsilon counts as
 * finished, as if the ratio were 1, which also avoids dividing by zero.
 */
using UnityEngine;


namespace Sylevik.Sequences
{
    public static class IntervalFunctionExtensions
    {
        public delegate float Evaluator(float elapsedTime, float interval);

        /// <summary>
        /// The ratio is not clamped, so elapsed 3 over interval 2 gives 1.5, while elapsed 0.5 over
        /// 2 gives 0.25. InverseLinear mirrors this from 1 down to 0.
        /// </summary>
        public static Evaluator LinearIntervalFunction              = (float elapsed, float interval) => { return Mathf.Abs(interval) < Mathf.Epsilon ? 1.0f : elapsed / interval; };
        public static Evaluator InverseLinearIntervalFunction       = (float elapsed, float interval) => { return Mathf.Abs(interval) < Mathf.Epsilon ? 0.0f : 1.0f - (elapsed / interval); };
        /// <summary>
        /// A full cosine period: the ratio 0 gives 0, 0.5 gives 1, and 1 gives 0 again, so the
        /// value rises and falls back.
        /// </summary>
        public static Evaluator InvertedCosineIntervalFunction      = (float elapsed, float interval) => { return (-0.5f * Mathf.Cos((2.0f * Mathf.PI) * (Mathf.Abs(interval) < Mathf.Epsilon ? 1.0f : elapsed / interval))) + 0.5f; };
        /// <summary>
        /// A half period eases from 0 at ratio 0 to 1 at ratio 1. HalfCosine below is its mirror,
        /// from 1 down to 0.
        /// </summary>
        public static Evaluator HalfInvertedCosineIntervalFunction  = (float elapsed, float interval) => { return (-0.5f * Mathf.Cos((1.0f * Mathf.PI) * (Mathf.Abs(interval) < Mathf.Epsilon ? 1.0f : elapsed / interval))) + 0.5f; };
        public static Evaluator HalfCosineIntervalFunction          = (float elapsed, float interval) => { return (0.5f * Mathf.Cos((1.0f * Mathf.PI) * (Mathf.Abs(interval) < Mathf.Epsilon ? 1.0f : elapsed / interval))) + 0.5f; };

        /// <summary>
        /// Looks up the evaluator on every call, so an unmatched enum value falls back to linear
        /// here as well.
        /// </summary>
        public static float Evaluate(this IntervalFunction intervalFunction, float elapsedTime, float interval)
        {
            Evaluator evaluator = GetEvaluator(intervalFunction);
            return evaluator(elapsedTime, interval);
        }

        public static Evaluator GetEvaluator(this IntervalFunction intervalFunction)
        {
            switch (intervalFunction)
            {
                case IntervalFunction.Linear:
                    {
                        return LinearIntervalFunction;
                    }

                case IntervalFunction.InverseLinear:
                    {
                        return InverseLinearIntervalFunction;
                    }

                case IntervalFunction.InvertedCosine:
                    {
                        return InvertedCosineIntervalFunction;
                    }

                case IntervalFunction.HalfInvertedCosine:
                    {
                        return HalfInvertedCosineIntervalFunction;
                    }

                case IntervalFunction.HalfCosine:
                    {
                        return HalfCosineIntervalFunction;
                    }
            }

            // Any value not matched above falls back to the linear curve instead of failing.
            return LinearIntervalFunction;
        }
    }
}
