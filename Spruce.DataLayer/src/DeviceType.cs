/*
 * Device models the data layer distinguishes, plus an UnknownCom entry.
 */
namespace Spruce.DataLayer
{
    public enum DeviceType { RS2, RS300, RS800, SN1027, ALPHA310, ALPHA516, ALPHA830, UnknownCom, Wave, wAVE_Plus, eRad, Corentium3, Corentium6}
}
