/*
 * Declares one result type that bundles an Organization with photo, course and activity lists.
 * disCourseBriefList holds KechenModel.Kechen, not CourseBrief, so the two course lists have
 * different shapes.
 */
using Model;
using System.Collections.Generic;

public class OrganizationModel : ResultModel
{
    public Organization org;
    public List<Photo> schoolPhotoList;
    public List<Photo> TeacherPhotoList;
    public List<Photo> ActivityPhotoList;
    public List<CourseBrief> courseBriefList;
    public List<ActivityList> ActivityList;
    public int? colState;
    public string status;
    public List<KechenModel.Kechen> disCourseBriefList;
}
