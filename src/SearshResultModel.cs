/*
 * Declares two result types with nested records, OrgModel.Org and KechenModel.Kechen.
 * OrganizationModel.disCourseBriefList also uses Kechen. Both records keep coordinates as
 * non-nullable doubles, so an unset position reads 0, 0.
 */
using System.Collections.Generic;

public class OrgModel : Model.ResultModel
{
    public List<Org> rows;

    public class Org
    {
        public long id;
        public string name;
        public string img;
        public string addr;
        public int? labelVip;
        public double longitude;
        public double latitude;
        public long click;
        public long? countPre;
        public long? countStar;
    }

}



public class KechenModel : Model.ResultModel
{
    public List<Kechen> rows;

    public class Kechen
    {
        public long id;
        public string name;
        public string img;
        public float? oldAmount;
        public string addr;
        public int? labelPre;
        public double longitude;
        public double latitude;
        /// <summary>
        /// priceInt is long? here but int? in CourseBrief and SearchRequestModel.
        /// </summary>
        public long? priceInt;
        public long? click;
        public string orgName;
        public int? labelVip;
        public float? amount;
        public int? discountType;
        public float? discount;
    }
}
