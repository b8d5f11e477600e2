namespace TallyConsoleApplication
{
    /// <summary>
    /// The kind of object placed on a layout. Session files store the member names, so they must
    /// not be renamed.
    /// </summary>
    public enum LayoutObjectType
    {
        UMD_NONE,
        UMD_SINGLE,
        UMD_SINGLE_4x3,
        UMD_DUAL_4x3,
        UMD_TRIPLE_4x3,
        UMD_VXV16_4x3,
        UMD_QUAD_16x9,
        REMOTE_CONTROL_PANEL
    }
}
