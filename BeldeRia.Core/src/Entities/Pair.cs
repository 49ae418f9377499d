/*
 * Holds two values of independent types with value-based equality, so two pairs whose members are
 * equal compare equal and produce the same hash. The Serializable and DataContract markings, with
 * DataMember on both properties, let a pair travel through binary or data-contract serialization.
 */
using System;

namespace BeldeRia.Core.Entities
{
    using System.Runtime.Serialization;
    /// <summary>
    /// 一个保存两个对象的集合类
    /// </summary>
    /// <typeparam name="TFirst"></typeparam>
    /// <typeparam name="TSecond"></typeparam>
    [Serializable, DataContract]
    public sealed class Pair<TFirst, TSecond>
    {
        private TFirst _first;
        private TSecond _second;

        /// <summary>
        /// ctor
        /// </summary>
        public Pair()
        {
            this._first = default(TFirst);
            this._second = default(TSecond);
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        public Pair(TFirst first, TSecond second)
        {
            this._first = first;
            this._second = second;
        }

        /// <summary>
        /// 第一个保存的对象
        /// </summary>
        [DataMember]
        public TFirst First
        {
            get { return this._first; }
            set { this._first = value; }
        }

        /// <summary>
        /// 第二个保存的对象
        /// </summary>
        [DataMember]
        public TSecond Second
        {
            get { return this._second; }
            set { this._second = value; }
        }

        /// <summary>
        /// 重载对象的比较方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            Pair<TFirst, TSecond> pair = obj as Pair<TFirst, TSecond>;
            // Members match when both are null, or when the other pair's member Equals this one's;
            // a null on only one side makes the pairs unequal. A non-Pair object, or a pair with
            // other type arguments, fails the cast and yields false.
            return (pair != null && ((pair._first == null && this._first == null) || (pair._first != null && pair._first.Equals(this._first))) && ((pair._second == null && this._second == null) || (pair._second != null && pair._second.Equals(this._second))));
        }

        /// <summary>
        /// 获取这个集合哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Null members hash as 0, in line with Equals treating two nulls as equal.
            int h1 = (this._first == null) ? 0 : this._first.GetHashCode();
            int h2 = (this._second == null) ? 0 : this._second.GetHashCode();

            return CombineHashCodes(h1, h2);
        }

        private static int CombineHashCodes(int h1, int h2)
        {
            // Computes h1 times 33, xor h2, so member order matters: h1 = 1 and h2 = 2 give (32 +
            // 1) ^ 2 = 35, while the swapped values give (64 + 2) ^ 1 = 67.
            return ((h1 << 5) + h1) ^ h2;
        }
    }
}
