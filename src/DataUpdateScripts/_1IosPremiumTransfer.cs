/*
 * Marks data version 1 at priority 0 without changing any saved data.
 */
using HeroCraftSDK.API;

namespace DeadShell.DataUpdateScripts
{
    public class _1IosPremiumTransfer : IDataUpdateScript
    {
        public int DataVersion
        {
            get { return 1; }
        }

        public int Priority
        {
            get { return 0; }
        }

        public void Run()
        {
        }
    }
}
