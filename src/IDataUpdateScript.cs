/*
 * A data update step with a data version, a priority and Run.
 */
namespace DeadShell
{
    public interface IDataUpdateScript
    {
        int DataVersion { get; }

        int Priority { get; }

        void Run();
    }
}
