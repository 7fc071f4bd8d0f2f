/*
 * Declares a result type that holds rows of Evaluate and a totle count, which reads 0 when unset.
 */
using System.Collections.Generic;


public class EvaluateModel : Model.ResultModel
{
    public List<Evaluate> rows;
    public int totle;//总产品数
}
public class Evaluate
{
    public long id;
    public string title;
    public long? publishTime;
    public int? sort;
    public string path;
}
