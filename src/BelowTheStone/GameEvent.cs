// A game-wide event: listeners register and unregister, and Invoke calls every listener with the value.
using System;

namespace BelowTheStone
{
    public class GameEvent<T>
    {
        private Action<T> listeners;

        public void Register(Action<T> listener)
        {
            listeners += listener;
        }

        public void Unregister(Action<T> listener)
        {
            listeners -= listener;
        }

        public void Invoke(T value)
        {
            listeners?.Invoke(value);
        }
    }
}
