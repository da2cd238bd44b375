// A game UI control that reports pointer hovers and whether it can be interacted with (for its sounds and label colour).
using System;

namespace BelowTheStone
{
    public interface IBelowTheStone_UI
    {
        event Action OnHover;
        bool IsInteractible { get; }
    }
}
