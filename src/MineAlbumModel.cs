/*
 * Declares a result with a hasNext int beside rows of PersonPhoto records, which
 * MySpaceModel.rowsPhoto also uses.
 */
using System.Collections.Generic;
public class MineAlbumModel : Model.ResultModel
{
    public int hasNext;
    public List<PersonPhoto> rows;
}
public class PersonPhoto
{
    public long id;
    public long personId;
    public string img;
    public string scaleimg;
    public long? time;
}
