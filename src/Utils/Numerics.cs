using UnityEngine;

namespace ZalveTec.Utils
{
    public class Numerics
    {
        /// <summary>
        /// A real function of one variable, used for both integration and root finding.
        /// </summary>
        public delegate float realfunc(float t);

        /// <summary>
        /// Holds an integrand together with its bounds; tmin may be greater than tmax, which flips
        /// the sign of the result.
        /// </summary>
        public class IntegrationProblem
        {
            private readonly float _tmax;

            private readonly float _tmin;

            private readonly Numerics.realfunc f;

            public IntegrationProblem(realfunc f, float tmin, float tmax)
            {
                this.f = f;
                _tmin = tmin;
                _tmax = tmax;
            }

            public float tmin => _tmin;
            public float tmax => _tmax;

            public float Y(float t)
            {
                return f(t);
            }
        };

        /// <summary>
        /// Approximate the integral of a real function using Simpson's rule.
        /// </summary>
        /// <param name="p">The function and the integration bounds [tmin, tmax].</param>
        /// <param name="subdivisions">The number of subdivisions of [tmin, tmax] to use.</param>
        /// <returns>Approximate value of the definite integral in the interval [tmin, tmax].</returns>
        public static float SimpsonsRule(IntegrationProblem p, int subdivisions)
        {
            // https://en.wikipedia.org/wiki/Simpson%27s_rule#Derivation
            // https://de.wikipedia.org/wiki/Simpsonsche_Formel#Vorgehen

            float fValues = 0;
            // Must be at least 1. With 0, factor becomes infinite while the sum stays 0, giving
            // NaN.
            int n = subdivisions; // # subdivisions
            float l = p.tmax - p.tmin; // length of complete interval
            // Each subinterval has width h = l/n and Simpson weight h/6. With l = 2 and n = 4,
            // factor = 1/12.
            float factor = 1f / (6 * (float) n) * l;

            // f is evaluated 3n times, because each shared endpoint between subintervals is
            // computed twice.
            for (int i = 1; i <= n; i++)
            {
                float li = p.tmin + ((float) (i - 1)) / ((float) n) * l; // lower bound of current subinterval
                float ui = p.tmin + ((float) i) / ((float) n) * l; // upper bound of current subinterval

                // Simpson's 1-4-1 weighting of the ends and midpoint. It is exact for polynomials
                // up to cubic degree.
                float fValue = p.Y(li) + 4f * p.Y((li + ui) / 2f) + p.Y(ui);
                fValues += fValue;
            }

            return factor * fValues;
        }
        
        /// <summary>
        /// Approximate the integral of a real function using Simpson's rule.
        /// </summary>
        /// <param name="start">Lower integration bound.</param>
        /// <param name="end">Upper integration bound.</param>
        /// <param name="subdivisions">The number of subdivisions of [start, end] to use.</param>
        /// <returns>Approximate value of the definite integral in the interval [start, end].</returns>
        public static float SimpsonsRule(realfunc f, float start, float end, int subdivisions)
        {
            // https://en.wikipedia.org/wiki/Simpson%27s_rule#Derivation
            // https://de.wikipedia.org/wiki/Simpsonsche_Formel#Vorgehen

            float fValues = 0;
            // Must be at least 1, as in the overload above; 0 yields NaN.
            int n = subdivisions; // # subdivisions
            float l = end - start; // length of complete interval
            // Per-subinterval weight h/6 with h = l/n.
            float factor = 1f / (6 * (float) n) * l;

            for (int i = 1; i <= n; i++)
            {
                float li = start + ((float) (i - 1)) / ((float) n) * l; // lower bound of current subinterval
                float ui = start + ((float) i) / ((float) n) * l; // upper bound of current subinterval

                float fValue = f(li) + 4f * f((li + ui) / 2f) + f(ui);
                fValues += fValue;
            }

            return factor * fValues;
        }

        /// <summary>
        /// Pairs a function with its derivative and a bracket [tmin, tmax]. The bracket is assumed
        /// to have f(tmin) &lt; 0 &lt; f(tmax).
        /// </summary>
        public class RootProblem
        {
            private readonly Numerics.realfunc df;

            private readonly Numerics.realfunc f;

            private readonly float _tmax;

            private readonly float _tmin;

            public RootProblem(realfunc f, realfunc df, float tmin, float tmax)
            {
                this.f = f;
                this.df = df;
                _tmin = tmin;
                _tmax = tmax;
            }

            public float tmin => _tmin;
            public float tmax => _tmax;

            public float Y(float t)
            {
                return f(t);
            }

            public float DY(float t)
            {
                return df(t);
            }
        }  

        /// <summary>
        /// A Newton iteration safeguarded by bisection. Each evaluated point shrinks the bracket
        /// [a, b] on the side its sign indicates, and any Newton step that leaves the bracket is
        /// replaced by the midpoint. It returns once |f| &lt; epsilon or after imax iterations.
        /// </summary>
        public static float NewtonRootFinder(RootProblem p, float initial_guess, int imax, float epsilon)
        {
            float x_current = initial_guess;
            float a = p.tmin;
            float b = p.tmax;

            for (int i = 0; i < imax; i++)
            {
                float fvalue = p.Y(x_current);

                // The test is on |f(x)|, not on the step size, so flat functions can stop far from
                // the real root.
                if (Mathf.Abs(fvalue) < epsilon)
                {
                    return x_current;
                }

                float dfvalue = p.DY(x_current);
                // A zero derivative gives an infinite or NaN xn. An infinite value falls outside
                // the bracket and is replaced by the midpoint, but NaN fails both comparisons and
                // is kept.
                float xn = x_current - (fvalue / dfvalue);

                // This assumes f increases across the bracket: a positive value means the root
                // lies below x_current. For a decreasing f, the bracket updates point the wrong
                // way.
                if (fvalue > 0)
                {
                    // fvalue is positive
                    b = x_current;
                    if (xn <= a)
                    {
                        // Newton's method produced x0 <= a.
                        // Therefore we set x0 to the mean of a and b.
                        x_current = 0.5f * (b + a);
                    }
                    else
                    {
                        x_current = xn;
                    }
                }
                else
                {
                    // fvalue is negative
                    a = x_current;
                    if (xn >= b)
                    {
                        // Newton's method produced x0 >= b.
                        // Therefore we set x0 to the mean of a and b.
                        x_current = 0.5f * (b + a);
                    }
                    else
                    {
                        x_current = xn;
                    }
                }
            }

            // Newton's method did not produce a root within the maximum number of iterations.
            // We simply return the last guess, regardless of it being a good approximation for a root.
            return x_current;
        }
    }
}
