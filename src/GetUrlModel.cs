/*
 * Server reply model that adds an Html string to the fields of ResultModel.
 */
using UnityEngine;
public class GetUrlModel : ResultModel
{
    public string Html;
}
