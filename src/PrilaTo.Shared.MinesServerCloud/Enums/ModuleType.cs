/*
 * Kind of cloud module: app, customizing or workflow.
 */
namespace PrilaTo.Shared.MinesServerCloud.Enums;

public enum ModuleType
{
    App,
    Customizing,
    Workflow
}
