// A UI element that gamepad/keyboard navigation can click when it is selected and Confirm is pressed.
namespace BelowTheStone.UI
{
    public interface IUIInputClickable
    {
        void Click();
    }
}
