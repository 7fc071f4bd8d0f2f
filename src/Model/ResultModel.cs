namespace Model
{
    /// <summary>
    /// Base of the reply models that name it `Model.ResultModel`. It is the global ResultModel
    /// (total, result, message), so every subclass satisfies Http.DoRequest's constraint.
    /// </summary>
    public class ResultModel : global::ResultModel
    {
    }
}
