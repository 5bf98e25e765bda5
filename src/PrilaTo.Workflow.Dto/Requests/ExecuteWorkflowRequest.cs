/*
 * Plain data holder for three integers: workflow definition id, object id and table.
 */
namespace PrilaTo.Workflow.Dto.Requests
{
    public class ExecuteWorkflowRequest
    {
        public int IdWorkflowDefinition { get; set; }
        public int IdObject { get; set; }
        public int Table { get; set; }
    }
}
