/*
 * Base class that DoRequest<T> requires for every result type.
 */
using Newtonsoft.Json;

public class ResultModel
{
    public int? total;
    public int result;
    public string message;
}
