namespace MainPage
{
    /// <summary>
    /// Window messages of the program. WM_USERCHANGED is its own (WM_APP range), so every
    /// instance uses the same value.
    /// </summary>
    internal static class Win32Sets
    {
        internal const int WM_USERCHANGED = 0x8000 + 1;
        internal const int WM_COMMAND = 0x0111;
    }
}
