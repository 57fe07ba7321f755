/*
 * Maps device type values to a family check, a model name and a display name. ToDisplayName builds
 * its text from GetModelName, so any type that GetModelName has no case for must be handled before
 * that call.
 */
using System;

namespace Spruce.DataLayer
{
    public static class DeviceTypeExtensions
    {     
        /// <summary>
        /// Returns true for RS2, the three alpha models and UnknownCom; RS300, RS800, SN1027 and
        /// any other value give false.
        /// </summary>
        public static bool IsRS2(this DeviceType type)
        {
            switch (type)
            {
                case DeviceType.RS2:
                case DeviceType.ALPHA310:
                case DeviceType.ALPHA516:
                case DeviceType.ALPHA830:
                case DeviceType.UnknownCom:
                    return true;
                default:
                    return false;
            }        
        }

        public static string ToDisplayName(this DeviceType deviceType)
        {
            // UnknownCom has no case in GetModelName and would make it throw, so it returns the
            // bare brand label first.
            if (deviceType == DeviceType.UnknownCom)
            {
                return "BelnoDor";
            }
            
            var modelName = deviceType.GetModelName();
            var label = "BelnoDor";

            // Only SN1027 gets the second brand label; for example ALPHA516 gives the default
            // label, a space and α516.
            if (deviceType == DeviceType.SN1027)
            {
                label = "SunNuclear";
            }
            
            return $"{label} {modelName}";
        }

        public static string GetModelName(this DeviceType type)
        {
            switch (type)
            {
                case DeviceType.RS2:       
                    return "RS2"; 
                case DeviceType.RS300:        
                    return "RS300"; 
                case DeviceType.RS800:        
                    return "RS800";           
                case DeviceType.SN1027:        
                    return "SN1027";            
                case DeviceType.ALPHA310: 
                    return "α310";      
                case DeviceType.ALPHA516: 
                    return "α516";     
                case DeviceType.ALPHA830: 
                    return "α830";     
                default:            
                    // Values without a case, such as UnknownCom, throw here instead of falling
                    // back to a name.
                    throw new InvalidCastException("There is no rule for " + type);
            }
        }
    }
}
