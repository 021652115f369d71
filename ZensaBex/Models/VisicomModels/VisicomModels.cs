namespace ZensaBex.Models.VisicomModels
{
    /// <summary>
    /// Answers of IVisicomApi and the street numbers MainPageViewModel keeps; nothing calls that
    /// service in this app, so they carry no members.
    /// </summary>
    public class DirectionResult
    {
    }

    public class SearchResult
    {
    }

    public class SearchResultSingle
    {
    }

    public class VisicomAddress
    {
    }
}
