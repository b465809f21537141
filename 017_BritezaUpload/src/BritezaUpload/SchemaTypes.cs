namespace BritezaUpload {
    // Schema types that DriverStateDeviceInfo, EventFilterType and Options name; no job of this
    // program reads their content.

    public enum EventFilterValues { }

    public class EventFilterTypeFunction { }

    public enum DisplayAppNameSourceValues { }

    public enum DeviceIDValues { }

    public enum DeviceClassValues { }

    public enum DevConnectionValues { }

    public enum ActiveStateValues { }
}
