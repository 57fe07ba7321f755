using System;
using Spruce.BusinessLayer;
using GarvoNix.Core.Interfaces;

namespace GarvoNix.Core
{
    /// <summary>
    /// Known failures are the program's own BusinessLayerException family: their messages are shown
    /// to the tester; any other exception is unexpected and may be reported.
    /// </summary>
    public class ExceptionManager : IExceptionManager
    {
        public bool IsKnownException(Exception exception)
        {
            return IsKnownExceptionStatic(exception);
        }

        public static bool IsKnownExceptionStatic(Exception exception)
        {
            return exception is BusinessLayerException;
        }
    }
}
