namespace GALREVAN.BaseService.Entities
{
    /// <summary>
    /// A step in a feedback's handling, kept in the FeedbackProcesses JSON column.
    /// </summary>
    public class FeedbackProcess
    {
    }
}
