/*
 * A mutable, serializable two-value container with value equality. Two pairs are equal when both
 * components are equal, and two null components count as equal. The hash mixes both component
 * hashes in order, so equal pairs hash alike while swapped pairs usually differ.
 */
using System;

namespace BeldeRia.Core.Utils
{
    [Serializable]
    public sealed class Pair<TFirst, TSecond>
    {
        private TFirst _first;
        private TSecond _second;

        public Pair() { this._first = default(TFirst); this._second = default(TSecond); }
        public Pair(TFirst first, TSecond second) { this._first = first; this._second = second; }

        public TFirst First { get { return this._first; } set { this._first = value; } }
        public TSecond Second { get { return this._second; } set { this._second = value; } }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, this)) return true;
            // A pair with different type arguments fails this cast and is never equal.
            var other = obj as Pair<TFirst, TSecond>;
            if (other != null)
            {
                // The other pair's component Equals is used, and null matches only null.
                if ((other._first == null && this._first == null) || (other._first != null && other._first.Equals(this._first)))
                    return (other._second == null && this._second == null) || (other._second != null && other._second.Equals(this._second));
            }
            return false;
        }

        public override int GetHashCode()
        {
            var h1 = this._first == null ? 0 : this._first.GetHashCode();
            var h2 = this._second == null ? 0 : this._second.GetHashCode();
            return CombineHashCodes(h1, h2);
        }

        /// <summary>
        /// Computes h1 * 33 XOR h2; for example, h1 = 1 and h2 = 2 give 33 ^ 2 = 35, while the
        /// swapped values give 66 ^ 1 = 67.
        /// </summary>
        private static int CombineHashCodes(int h1, int h2) { return ((h1 << 5) + h1) ^ h2; }
    }
}
