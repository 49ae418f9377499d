/*
 * A mutable, serializable holder for two values with value equality: two pairs are equal when both
 * elements are equal under their own Equals, and null equals only null.
 */
using System;
using System.Xml.Serialization;

namespace BeldeRia.Utility
{
    [Serializable]
    public sealed class Pair<TFirst, TSecond>
    {
        /// <summary>
        /// A parameterless constructor lets serializers such as XmlSerializer create instances
        /// before setting First and Second.
        /// </summary>
        public Pair()
        {
            _first = default(TFirst);
            _second = default(TSecond);
        }

        public Pair(TFirst first, TSecond second)
        {
            _first = first;
            _second = second;
        }

        public TFirst First
        {
            get
            {
                return _first;
            }
            set
            {
                _first = value;
            }
        }

        public TSecond Second
        {
            get
            {
                return _second;
            }
            set
            {
                _second = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            Pair<TFirst, TSecond> other = obj as Pair<TFirst, TSecond>;

            // Null, or a pair with other type arguments, fails the as-cast and compares unequal.
            return
                other != null &&
                ((other._first == null && _first == null) || (other._first != null && other._first.Equals(_first))) &&
                ((other._second == null && _second == null) || (other._second != null && other._second.Equals(_second)));
        }

        /// <summary>
        /// Both elements are settable, so changing one after the pair is used as a dictionary key
        /// or set entry changes this hash, and the pair can no longer be found there.
        /// </summary>
        public override int GetHashCode()
        {
            int firstHashCode = (_first == null ? 0 : _first.GetHashCode());
            int secondHashCode = (_second == null ? 0 : _second.GetHashCode());
            return CombineHashCodes(firstHashCode, secondHashCode);
        }

        private static int CombineHashCodes(int h1, int h2)
        {
            // Computes h1*33 xor h2, so element order matters: h1=2, h2=5 gives 66^5=71, while the
            // swapped pair gives 165^2=167.
            return (((h1 << 5) + h1) ^ h2);
        }

        private TFirst _first;
        private TSecond _second;
    }
}
