namespace TallyConsoleApplication
{
    /// <summary>
    /// The tables the main window can show. Wizard files name them in any case (the name is
    /// upper-cased and parsed).
    /// </summary>
    public enum TableType
    {
        UNKNOWN,
        NONE,
        // hardware
        TSI_SYSTEMS,
        ALL_PORTS,
        SWR_PORTS,
        RTR_PORTS,
        UMD_PORTS,
        PARALLEL_INTERFACE_PORTS,
        // displays and parallel devices
        DISPLAYS,
        MODEL_4211_PARALLEL_INTERFACE_DEVICES,
        TXI_PARALLEL_INTERFACE_DEVICES,
        RCP_DEVICES,
        VIRTUAL_GPI_RECEIVERS,
        GPI_OUTPUTS,
        LED_OUTPUTS,
        GPI_INPUT_DEFINITIONS,
        // signals, sources and destinations
        SIGNALS,
        SOURCES,
        INPUT_DEFINITIONS,
        DESTINATIONS,
        RESOURCE_INPUT_ITEMS,
        RESOURCE_OUTPUT_ITEMS,
        RESOURCE_IO_ITEMS,
        // tally areas
        LEGACY_TALLY_AREAS,
        SINGLE_CR_TALLY_AREA_LIST,
        MULTI_TALLY_AREAS,
        MULTI_CR_TALLY_AREA_LIST,
        // layouts
        MONITOR_WALLS,
        RCP_LAYOUTS,
        RCP_BUTTON_GROUPS,
        RCP_MACROS,
        TALLY_MAPS,
        TALLY_MAPS_LAYOUT,
        TALLY_MAP_INPUTS,
        // expressions
        UMD_EXPRESSIONS,
        GPI_EXPRESSIONS,
        LED_EXPRESSIONS,
        CROSSPOINT_EXPRESSIONS,
        GLOBAL_EXPRESSIONS
    }
}
