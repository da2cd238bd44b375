// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.Action and Conditional (the two kinds of leaf task).
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }
}
