/*
 * Declares detail, ConSultation and Student-list result types. ActivityDetailModel pairs an
 * ActivityList record with non-nullable counts and states that read 0 when unset.
 */
using System.Collections.Generic;
public class ActivityDetailModel : Model.ResultModel
{
    public ActivityList oa;
    public string orgName;
    public int regCount;
    public int regState;
    public int gradeState;
    public int colState;
    public int star;
    public string phone;
}
public class ConSultationModel : Model.ResultModel
{
    public ConSultation reservationAdvisory;
}
public class DetailsModel
{

}
public class StudentModel : Model.ResultModel
{
    public List<Student> rows;
}
