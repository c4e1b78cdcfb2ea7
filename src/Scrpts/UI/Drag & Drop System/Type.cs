namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// The kind of container a cell belongs to, and so the row type of the piece in it.
    /// </summary>
    public enum Type
    {
        None,
        GameGrid,
        Backpack,
        Shop,
        EditorSpawner
    }
}
