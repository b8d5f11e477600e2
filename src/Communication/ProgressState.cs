namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// What the sender is doing during a configuration upload, shown by the progress window
    /// together with MessageSend.progressPercent. The upload stages follow the order of the
    /// message groups sent to the TSI.
    /// </summary>
    public enum ProgressState
    {
        NONE,
        CANCELLED,
        CONNECT_TSI,
        COMPLETED,
        DISCONNECTED,
        RESOURCE_DEVICE,
        INTERCONNECT,
        RESOURCE_ITEM_NAME,
        RESOURCE_OUTPUT_CONTROL,
        DISPLAY_UNIT,
        GPIOUT,
        RCP,
        GPIINPUT,
        GPIO_DEVICE_TYPES,
        STATIC_VARS,
        GLOBAL_VARS,
        TALLY_AREAS
    }
}
