namespace Pro.Editor.Stage
{
    /// <summary>
    /// The stage-layout editor's namespace. AudioLibraryVM imports it without using a type of it; the
    /// stage editor's types join it.
    /// </summary>
    public static class StageEditor
    {
    }
}
