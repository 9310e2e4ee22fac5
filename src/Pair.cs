/*
 * A mutable struct holding two values of one type. Equals and GetHashCode use the default
 * field-based behaviour of ValueType, and the == and != operators forward to Equals.
 */
using System;

namespace Viz
{
    public struct Pair<T>
    {
        public T First { get; set; }
        public T Second { get; set; }

        public Pair(T first, T second)
            : this()
        {
            First = first;
            Second = second;
        }

        public override bool Equals(object obj)
        {
            // ValueType.Equals compares the fields, so two pairs with equal First and Second are
            // equal, and any object that is not a Pair<T> is unequal.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Pair<T> pair1, Pair<T> pair2)
        {
            return pair1.Equals(pair2);
        }

        public static bool operator !=(Pair<T> pair1, Pair<T> pair2)
        {
            return !pair1.Equals(pair2);
        }
    }
}
