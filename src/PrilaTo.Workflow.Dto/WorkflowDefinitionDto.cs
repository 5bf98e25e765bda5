/*
 * Plain data shape pairing a workflow definition's integer id with its caption.
 */
namespace PrilaTo.Workflow.Dto
{
    public class WorkflowDefinitionDto
    {
        public int IdWorkflowDefinition { get; set; }
        public string Caption { get; set; }
    }
}
