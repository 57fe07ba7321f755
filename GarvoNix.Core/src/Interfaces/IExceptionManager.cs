using System;

namespace GarvoNix.Core.Interfaces
{
    /// <summary>
    /// Tells the failures the program explains to the tester from unexpected ones.
    /// </summary>
    public interface IExceptionManager
    {
        bool IsKnownException(Exception exception);
    }
}
