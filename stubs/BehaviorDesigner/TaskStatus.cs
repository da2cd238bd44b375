// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.TaskStatus.
namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }
}
