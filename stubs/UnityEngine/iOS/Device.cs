// Stands in for UnityEngine.iOS (used only under UNITY_IOS): the device generation.
namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown = 0, iPhone5 = 25, iPhone5C = 27, iPhone5S = 28, iPhone5Unknown = 10003 }

    public static class Device
    {
        public static DeviceGeneration generation { get { return DeviceGeneration.Unknown; } }
    }
}
