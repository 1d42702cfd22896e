/*
 * Wraps a value and raises ValueChanged with the wrapper, the old value and the new value on each
 * assignment through Value. Setting the value in the constructor raises nothing. Equality, hashing
 * and the string form all defer to the wrapped value.
 */
using System;

namespace ZalveLor
{
    [Serializable]
    public class ObservableValue<T>
    {
        public Action<ObservableValue<T>, T, T> ValueChanged;

        private T _value;

        public ObservableValue()
        {
        }

        public ObservableValue(T value)
        {
            _value = value;
        }

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                T oldValue = _value;
                _value = value;

                // Fires even when the new value equals the old one; with no handler attached, the
                // set stays silent.
                if (ValueChanged != null)
                {
                    ValueChanged(this, oldValue, value);
                }
            }
        }

        /// <summary>
        /// Each conversion creates a new wrapper with no subscribers. Assigning a plain T to a
        /// variable of this type therefore replaces the object and drops its handlers.
        /// </summary>
        public static implicit operator ObservableValue<T>(T observable)
        {
            return new ObservableValue<T>(observable);
        }

        public static explicit operator T(ObservableValue<T> observable)
        {
            return observable._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public bool Equals(ObservableValue<T> other)
        {
            return other._value.Equals(_value);
        }

        public override bool Equals(object other)
        {
            return other != null && other is ObservableValue<T> && ((ObservableValue<T>)other)._value.Equals(_value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
