namespace Library
{
    /// <summary>
    /// Gives the text for a resource id, so modules can show texts without knowing which language
    /// pack holds them.
    /// </summary>
    public interface ITextProvider
    {
        string get(string id);
    }
}
