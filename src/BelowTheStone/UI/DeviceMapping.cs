// Pairs a gamepad name (matched against the device's name) with the sheet of control icons to show for it.
using System;

namespace BelowTheStone.UI
{
    [Serializable]
    public class DeviceMapping
    {
        public string deviceName;
        public ControlIcons controlIcons;
    }
}
