namespace TallyConsoleApplication
{
    /// <summary>
    /// The table grid views of the main window, as requested through frmTallySystem.GetGridView.
    /// </summary>
    public enum GridType
    {
        TSI_SYSTEMS,
        PORT_DEVICE,
        RESOURCE_IO_ITEMS,
        UMD_DEVICE,
        PARALLEL_DEVICE_INTERFACE,
        GPI_OUTPUT,
        GPI_INPUT_DEFINITIONS,
        SIGNALS,
        SOURCE,
        INPUT_DEFINITIONS,
        DESTINATION,
        TALLY_AREAS_LIST,
        TALLY_AREA,
        MONITOR_WALL,
        STATUS_DEVICE_EXPRESSION,
        OUTPUT_CONTROL,
        GLOBAL_EXPRESSION,
        RCP_MACRO_DEFINITIONS,
        RCP_BUTTON_GROUPS,
        TALLY_MAP_INPUTS
    }
}
