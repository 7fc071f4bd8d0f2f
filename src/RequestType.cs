/// <summary>
/// Body format of an Http request; the app sends JSON-replying requests only.
/// </summary>
public enum RequestType
{
    JSON,
}
