namespace DD_Graphic_Library
{
    /// <summary>
    /// Scan direction of InfoScansione, in the order of its ScanType names.
    /// </summary>
    public enum ScanMode { Horizontal = 0, Vertical = 1, HorizVert = 2 }
}
