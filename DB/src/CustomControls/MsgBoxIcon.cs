namespace DB.CustomControls
{
    /// <summary>
    /// Icon argument of MsgBox.Show; the window shows no icon.
    /// </summary>
    public enum MsgBoxIcon
    {
    }
}
