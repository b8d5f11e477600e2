namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of object carried by a tree-node drag, as mapped from a node name by NodeName.
    /// </summary>
    public enum DragDropObjectType
    {
        UNKNOWN,
        RESOURCE_IN_IOSPEC,
        RESOURCE_OUT_IOSPEC,
        SOURCE,
        INPUT_DEVICE_DEFINITION,
        DESTINATION,
        SIGNAL,
        TALLY_AREA,
        TALLY_TYPE,
        CPANEL_DEVICE_PORT,
        GPI_DEVICE_PORT,
        ROUTER_DEVICE_PORT,
        SWITCHER_DEVICE_PORT,
        UMD_DEVICE_PORT,
        GPI_INPUTS,
        OUTPUT_CTL_EXPRESSION,
        SUBROUTINE,
        GPI_EXPRESSION,
        UMD_EXPRESSION,
        LED_EXPRESSION,
        DISPLAY_UNIT,
        PARALLEL_4211_DEVICE,
        PARALLEL_4212_DEVICE,
        RCP_DEVICE,
        RCP_BUTTON_GROUP,
        GPI_OUTPUTS,
        LED_OUTPUTS,
        RCP_MACRO,
        TALLY_MAP_INPUTS
    }
}
