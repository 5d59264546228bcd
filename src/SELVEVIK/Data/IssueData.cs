/*
 * Holds the subject, description and media text of an issue report.
 */
namespace SELVEVIK.Data
{
   public class IssueData
   {
       public string Subject { get; set; }

       public string Description { get; set; }

       public string Media { get; set; }
   }
}
