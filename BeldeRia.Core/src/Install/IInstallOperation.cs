/*
 * Declares one install step with a name, intro text and object Data, run by Execute.
 */
namespace BeldeRia.Core.Install
{
    public interface IInstallOperation
    {
        string Name { get; }

        string Intro { get; }

        object Data { get; set; }

        OperationResult Execute(OperationContext context);
    }
}
