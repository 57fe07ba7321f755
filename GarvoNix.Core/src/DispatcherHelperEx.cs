/*
 * Adapts the static MvvmLight DispatcherHelper to IDispatcherHelper so that callers can queue work
 * on the UI thread.
 */
using GalaSoft.MvvmLight.Threading;
using Spruce.BusinessLayer.Interfaces;
using System;

namespace GarvoNix.Core
{

    public class DispatcherHelperEx : IDispatcherHelper
    {
        public void CheckBeginInvokeOnUI(Action action)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(action);
        }
    }
}
