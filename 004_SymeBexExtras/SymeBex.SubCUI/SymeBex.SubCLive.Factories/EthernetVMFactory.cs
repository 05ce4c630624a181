using SymeBex.Extras.IOC;
using SymeBex.SubCLive.Models;

namespace SymeBex.SubCLive.Factories
{
    public static class EthernetVMFactory
    {
        /// <summary>
        /// Registers the network stream inputs: one SubCFileClass for each key it is asked for.
        /// </summary>
        public static void Create(int index, SimpleIoc container)
        {
            container.Register(() => new SubCFileClass(index));
        }
    }
}
